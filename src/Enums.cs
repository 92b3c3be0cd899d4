/// <summary>
/// Enumerations for swipe shapes and their directions, level outcome and enable state.
/// </summary>
public enum SwipeTypeEnum
{
    None, Liner, Curve, Ring, Same, Reverse
}

public enum LinerEnum
{
    /// <summary>
    /// Left=1, Right=2, Up=4 and Down=8 act as bits, and the diagonals are their sums, e.g.
    /// LU=5=Left+Up and RD=10=Right+Down; SameEnum and Direct use the same layout.
    /// </summary>
    None, Left, Right, Up=4, Down=8, LU=5, RU=6, LD=9, RD=10
}

public enum CurveEnum
{
    None, LU, UL, RU, UR, LD, DL, RD, DR
}

public enum RingEnum
{
    None, Positive, Nagative
}

public enum SameEnum
{
    None, Left, Right, Up=4, Down=8, LU=5, RU=6, LD=9, RD=10
}

public enum ReverseEnum
{
    None, Dilate, Srink
}

public enum LevelResult
{
    None, Fail, Complate
}

public enum Direct
{
    None, Left, Right, Up=4, Down=8, LU=5, RU=6, LD=9, RD=10
}

public enum AbleState
{
    Disable, Enable
}
