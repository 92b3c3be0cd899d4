/// <summary>
/// Holds the achievement identifier string as a compile-time constant.
/// </summary>
public static class GPGSIds 
{
    public const string achievement_good_begin = "ACHIEVEMENT_ID_PLACEHOLDER";
}
