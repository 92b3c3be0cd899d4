/*
 * Recognizes one- and two-finger touch gestures and reports each one through a UnityEvent.
 * SwipeManager copies Input into one SwipeData per finger every frame, turning each move step into
 * an angle and then into 8-way and 4-way directions, while the SwipeData setters count direction
 * changes and the turning sense. The first touch after all fingers have left resets both records.
 * Once all fingers have left, a gesture that was quick enough and whose first finger travelled far
 * enough is classified, and assigning swipeType fires the matching event once.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Per-finger record of one gesture, filled by SwipeManager.Update; its property setters, not the
/// caller, count bends and track the turning sense.
/// </summary>
public class SwipeData
{
    public Vector2 startPosition;
    public Vector2 endPosition;
    public Vector2 endPosRatio;
    public Vector2 shiftVector;

    /// <summary>
    /// Sum of each frame's movement length, so a back-and-forth stroke keeps adding even when it
    /// ends near its start.
    /// </summary>
    public float pathLenth;

    //------
    private int posChangeTimes;
        //cache pos  and delta pos 
    public Vector2 lastPosition;
    public Vector2 currentPosition;
    public Vector2 lastDeltaPosition;

    /// <summary>
    /// Counts Moved frames; the second one sets startTangentDegree.
    /// </summary>
    public int moveTickCount;
    /// <summary>
    /// bendCount grows on each change between two 8-way directions; quarterbendCount grows on each
    /// change of the 4-way direction, including the first step away from None, so a straight stroke
    /// leaves it at 1.
    /// </summary>
    public int bendCount;
    public int quarterbendCount;

    public RingEnum _bendDirect = RingEnum.None;
    public bool isSingleBendDirection = true;

    private Direct _instantDirect = Direct.None;
    public bool isSingleDirection = true;

    private Direct _quarterInstantDirect = Direct.None;
    public bool isSingleQuarterDirection = true;

    /// <summary>
    /// Once a turning sense is recorded, any different value, None included, clears
    /// isSingleBendDirection for the rest of the gesture.
    /// </summary>
    public RingEnum bendDirect //記錄環的方向性
    {
        get { return _bendDirect; }
        set
        {
            if (_bendDirect != RingEnum.None && _bendDirect != value)
            {
                //改變了環繞方向
                isSingleBendDirection = false;
            }
            _bendDirect = value;
        }
    }

    /// <summary>
    /// Only a change between two real directions counts a bend and derives the turning sense from
    /// the old and new direction; the first value after None is just stored.
    /// </summary>
    public Direct instantDirect
    {
        get { return _instantDirect; }
        set
        {
            if (_instantDirect != Direct.None && _instantDirect != value)
            {
                isSingleDirection = false;
                bendCount++;
                bendDirect = GetBendDirection(_instantDirect, value);
            }
            _instantDirect = value;
        }
    }

    /// <summary>
    /// Full rings are the quarter changes divided by 4 with integer division, so 9 changes give 2;
    /// the count stops updating once the turning sense has varied.
    /// </summary>
    public Direct quarterInstantDirect
    {
        get { return _quarterInstantDirect; }
        set
        {
            //檢查方向改變
            if (_quarterInstantDirect != value)
            {
                quarterbendCount++;
                if (_quarterInstantDirect != Direct.None) isSingleQuarterDirection = false;
            }

            if (isSingleBendDirection)
            {
                //把環圈數往下取
                ringCycleAmount = quarterbendCount / 4;
            }
            _quarterInstantDirect = value;
        }
    }

    private bool isGetFirstDegree;
    private float _tangentDegree;
    /// <summary>
    /// The first value ever set becomes startTangentDegree; the stored angle is wrapped once into
    /// 0..360, so 370 becomes 10 and -10 becomes 350.
    /// </summary>
    public float tangentDegree
    {
        get { return _tangentDegree; }
        set
        {
            if (!isGetFirstDegree)
            {
                startTangentDegree = value;
                isGetFirstDegree = true;
            }
            _tangentDegree = value;
            //過360 clip
            if (_tangentDegree >= 360) _tangentDegree -= 360;
            else if (_tangentDegree < 0) _tangentDegree += 360;
        }
    }
    public float startTangentDegree;
    /// <summary>
    /// Maps the travel angle by range: 30 gives 60, 120 gives -30, 200 gives -110 and 300 gives
    /// 150; the exact axis angles 0, 90, 180 and 270 are handled separately.
    /// </summary>
    public float mirrorDegree
    {
        get
        {
            if (tangentDegree < 90) { return 90 - tangentDegree; }

            else if (tangentDegree > 90 && tangentDegree < 180) { return -(tangentDegree - 90); }

            else if (tangentDegree > 180 && tangentDegree < 270) { return -(tangentDegree - 90); }

            else if (tangentDegree > 270 && tangentDegree < 360) { return 180 - (tangentDegree - 270); }

            else if (tangentDegree == 90) { return 0; }
            else if (tangentDegree == 180) { return -90; }
            else if (tangentDegree == 270) { return 180; }
            else if (tangentDegree == 0) { return 90; }
            else
            {
                return 0;
            }
        }
    }

    public float mirrorDegreeAbs
    {
        get
        {
            return Mathf.Abs(mirrorDegree);
        }
    }
    public int ringCycleAmount;
    private void RingCycleCount()
    {

    }

    /// <summary>
    /// Positive when the 8-way direction moves one sector clockwise on screen (Right to RD, RD to
    /// Down and so on), Nagative for one sector counterclockwise, and None for any larger jump,
    /// which also clears isSingleBendDirection if a sense was already recorded.
    /// </summary>
    private RingEnum GetBendDirection(Direct _d, Direct d)
    {
        if((_d == Direct.Right && d == Direct.RD)||
        (_d == Direct.RD && d == Direct.Down) ||
            (_d == Direct.Down && d == Direct.LD)||
            (_d == Direct.LD && d == Direct.Left) ||
            (_d == Direct.Left && d == Direct.LU)||
            (_d == Direct.LU && d == Direct.Up)||
            (_d == Direct.Up && d == Direct.RU)||
            (_d == Direct.RU && d == Direct.Right))
        {
            return RingEnum.Positive;
        }

        if ((_d == Direct.Right && d == Direct.RU)||
            (_d == Direct.RU && d == Direct.Up) ||
            (_d == Direct.Up && d == Direct.LU) ||
            (_d == Direct.LU && d == Direct.Left) ||
            (_d == Direct.Left && d == Direct.LD) ||
            (_d == Direct.LD && d == Direct.Down) ||
            (_d == Direct.Down && d == Direct.RD)||
            (_d == Direct.RD && d == Direct.Right))
        {
            return RingEnum.Nagative;
        }

        return RingEnum.None;
    }

    /// <summary>
    /// Returns the record to its start state, except isGetFirstDegree, startTangentDegree and
    /// posChangeTimes; startTangentDegree is overwritten on the second move.
    /// </summary>
    public void ResetSwipeData()
    {
        startPosition = Vector2.zero;
        endPosition = Vector2.zero;
        endPosRatio = Vector2.zero;
        lastPosition = Vector2.zero;
        currentPosition = Vector2.zero;
        lastDeltaPosition = Vector2.zero;
        // Backing fields are written directly so the property setters do not count this reset as
        // bends.
        _instantDirect = Direct.None;
        isSingleDirection = true;
        _bendDirect = RingEnum.None;
        isSingleBendDirection = true;
        isSingleQuarterDirection = true;
        quarterbendCount = 0;
        _quarterInstantDirect = Direct.None;
        shiftVector = Vector2.zero;
        _tangentDegree = 0.0f;
        pathLenth = 0.0f;
        moveTickCount = 0;
        bendCount = 0;
        ringCycleAmount = 0;
    }

}

/// <summary>
/// Holds the gesture state and the two finger records; all tracking happens in Update, and inst
/// refers to the instance whose Awake ran last.
/// </summary>
public class SwipeManager : MonoBehaviour
{
    public static SwipeManager inst;

    public float commendTimeSum;

    private int _touchCount;
    /// <summary>
    /// This is 1 or 2 once a finger has begun and 0 after Reset; within a gesture it can rise from
    /// 1 to 2 but never fall back.
    /// </summary>
    public int maxTouchInACommend;

    /// <summary>
    /// Counts down from commendTime while tracked fingers are down; a value still at or above 0 on
    /// release means the gesture was quick enough, so 0.8 allowed and 0.5 held leaves 0.3.
    /// </summary>
    private float touchTimeCount;
    public float commendTime = 0.8f;
    /// <summary>
    /// Minimum path length of the first finger, in screen pixels, for any gesture to be classified.
    /// </summary>
    public float minSwipeDistance = 40.00f;


    public bool _isAllFingerExit = false;

    public bool isAllFingerExit
    {
        get { return _isAllFingerExit; }
        set
        {
            if (_isAllFingerExit != value)
            {
                //檢測手指離開指令判斷 確定值異動且回傳值為真時
                if (_isAllFingerExit == false && fData[0].pathLenth >= minSwipeDistance && touchTimeCount >= 0)
                {
                }
                _isAllFingerExit = value;
            }
        }
    }

    //-----
    [Space]
    [SerializeField][Header("SwipeType")]
    private SwipeTypeEnum _swipeType = SwipeTypeEnum.None;
    /// <summary>
    /// Fires the event for the new type only when leaving None, passing the matching phase as an
    /// int; Reset writes None through here without firing, and repeated assignments while a type is
    /// set fire nothing.
    /// </summary>
    public SwipeTypeEnum swipeType
    {
        get { return _swipeType; }
        set
        {
            if (value != _swipeType && _swipeType == SwipeTypeEnum.None)
            {
                //評估是否給技能

                switch (value)
                {
                    case SwipeTypeEnum.Liner:
                        OnLinerCMD.Invoke((int)LinerPhase);
                        break;
                    case SwipeTypeEnum.Curve:
                        OnCurveCMD.Invoke((int)CurvePhase);
                        break;
                    case SwipeTypeEnum.Ring:
                        OnRingCMD.Invoke((int)RingPhase);
                        break;
                    case SwipeTypeEnum.Same:
                        OnSameCMD.Invoke((int)SamePhase);
                        break;
                    case SwipeTypeEnum.Reverse:
                        OnReverseCMD.Invoke((int)ReversePhase);
                        break;
                    default:
                        Debug.Log("Event Slect Error!");
                        break;
                }
            }
            _swipeType = value;
        }
    }

    public LinerEnum LinerPhase;     //直線
    public CurveEnum CurvePhase;     //彎曲
    public RingEnum RingPhase;       //完整環繞
    public SameEnum SamePhase;       //雙指移動
    public ReverseEnum ReversePhase; //兩指縮放

    //====//
    [Space]
    public UnityEvent OnClickCMD;
    public PassIntEvent OnLinerCMD;
    public PassIntEvent OnCurveCMD;
    public PassIntEvent OnRingCMD;
    public PassIntEvent OnSameCMD;
    public PassIntEvent OnReverseCMD;

    /// <summary>
    /// Slot 0 is the first touch and slot 1 the second; frames with more than two touches are not
    /// recorded at all.
    /// </summary>
    public SwipeData[] fData = new SwipeData[2] { new SwipeData(), new SwipeData() };

    private float startTwoFingerDistance;
    private float endTwoFingerDistance;

    /// <summary>
    /// Turned off when a two-finger gesture drops to one finger, and back on only by Reset, so the
    /// remaining finger cannot alter the recorded data.
    /// </summary>
    private bool isTrackTouch = true;
    /// <summary>
    /// Going from 0 to some fingers resets everything before the count is stored; going to 0 marks
    /// all fingers as gone; any other change only stores the count.
    /// </summary>
    public int touchCount
    {
        get { return _touchCount; }
        set
        {
            if (_touchCount > 0 && value == 0)
            {
                _touchCount = value;
                isAllFingerExit = true;
            }
            //手指出現先reset世界
            else
            if (_touchCount == 0 && value > 0)
            {
                Reset();
                _touchCount = value;
            }
            else
            {
                _touchCount = value;
            }
        }
    }

    private void Awake()
    {
        inst = this;
    }

    // Use this for initialization
    private void Start()
    {
        //Init
        for (int i = 0; i < fData.Length; i++)
        {
            fData[i].ResetSwipeData();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Runs the setter first, so a new gesture is reset before any touch of this frame is read.
        touchCount = Input.touchCount;

        if (maxTouchInACommend == 2 && Input.touchCount == 1)
        {
            isTrackTouch = false;
        }

        if (touchCount > 0 && isTrackTouch)
        {
            commendTimeSum += Time.deltaTime;
            touchTimeCount -= Time.deltaTime;
            for (int i = 0; i < touchCount; i++)
            {
                if (touchCount <= fData.Length)
                {
                    fData[i].currentPosition = Input.touches[i].position;
                    switch (Input.touches[i].phase)
                    {
                        case TouchPhase.Began:
                            //maxTouchInACoummend IS MAX CACHED
                            maxTouchInACommend = (touchCount >= 2 || maxTouchInACommend == 2) ? 2 : 1;
                            fData[i].startPosition = Input.touches[i].position;
                            // When the second finger begins, finger 0's start is already stored,
                            // which gives the opening gap used by the pinch check.
                            if (i == 1)
                            {
                                startTwoFingerDistance = (fData[0].startPosition - fData[1].startPosition).magnitude;
                            }
                            break;

                        case TouchPhase.Stationary:
                            break;

                        case TouchPhase.Ended:
                            fData[i].endPosition = Input.touches[i].position;
                            // Scales the release point to 0..1 of the screen, so x 540 on a
                            // 1080-wide screen gives 0.5.
                            fData[i].endPosRatio = Input.touches[i].position / new Vector2(Screen.width, Screen.height);
                            // Any release without finger 0 having moved counts as a tap;
                            // two-finger end distance is only taken when a move happened, from
                            // both fingers' positions in this frame, as the other may lift later.
                            if (fData[0].shiftVector == Vector2.zero)
                            {
                                OnClickCMD.Invoke();
                            }
                            else if (maxTouchInACommend == 2)
                            {
                                endTwoFingerDistance = (Input.touches[0].position - Input.touches[1].position).magnitude;
                            }
                            break;

                        case TouchPhase.Moved:
                            fData[i].moveTickCount += 1;
                            // Accumulates the distance travelled, while shiftVector is the
                            // straight offset from the start.
                            fData[i].pathLenth += Input.touches[i].deltaPosition.magnitude;
                            fData[i].shiftVector = Input.touches[i].position - fData[i].startPosition;
                            //避免new pos剛好為0
                            if (fData[i].moveTickCount == 2)
                                fData[i].startTangentDegree = SwipeManager.GetTengentDegree
                                    (fData[i].lastPosition, fData[i].currentPosition);
                            // Angle of this frame's step from lastPosition, which holds the
                            // previous frame's position.
                            fData[i].tangentDegree = SwipeManager.GetTengentDegree
                                (fData[i].lastPosition, fData[i].currentPosition);
                            // instantDirect must be set before quarterInstantDirect, because that
                            // setter reads the isSingleBendDirection this one may clear.
                            fData[i].instantDirect = GetDirect(fData[i].tangentDegree, false);
                            fData[i].quarterInstantDirect = GetDirect(fData[i].tangentDegree, true);
                            fData[i].lastDeltaPosition = Input.touches[i].deltaPosition;
                            break;

                        case TouchPhase.Canceled:
                            break;
                    }
                    // Stored for every tracked touch whatever its phase, so the next Moved frame
                    // measures only one frame's step.
                    fData[i].lastPosition = fData[i].currentPosition;
                }
            }
        }

        // This block runs on every frame after release until the next touch and re-derives the
        // same phases; swipeType's setter keeps the event from firing twice.
        if (isAllFingerExit)
        {
            if (touchTimeCount >= 0 && fData[0].pathLenth >= minSwipeDistance)
            {
                // One finger: the phase checks split by bend count, so at most one of line, curve
                // and ring is set.
                if (maxTouchInACommend == 1)
                {
                    LinerPhase = SetLinerCommend();
                    CurvePhase = SetCurveCommend();
                    RingPhase = SetRingCommend();
                }
                else
                if (maxTouchInACommend == 2)
                {
                    // Two fingers: same-direction movement is checked first, and the pinch only
                    // when it fails.
                    SamePhase = SetSameCommend(20);

                    if (SamePhase == SameEnum.None)
                        ReversePhase = SetReverseCommend(20);
                }
                swipeType = GetSwipeType();
            }
        }
    }

    /// <summary>
    /// Returns the direction from start to end in degrees counterclockwise from screen right, in
    /// 0..360; a vertical step gives 90 up or 270 down, and identical points give 0.
    /// </summary>
    public static float GetTengentDegree(Vector2 start, Vector2 end)
    {
        //直線處理
        if (start.x == end.x)
        {
            if (start.y < end.y) return 90;
            else
            if (start.y > end.y)
            {
                return 360 - 90;
            }
            return 0;
        }

        float xx = end.x - start.x;
        float yy = end.y - start.y;
        float hypo = (end - start).magnitude;
        // Acos of dx over the length gives 0..180, and a downward step is mirrored, so from (0,0)
        // to (1,-1) acos gives 45 and the result is 315.
        float cosBeta = xx / hypo;

        //唯一解
        float rotVal = (Mathf.Acos(cosBeta));

        //角度向度
        float deg = rotVal * Mathf.Rad2Deg;
        deg = yy < 0 ? 360 - deg : deg;
        //clip to 360 -->0
        deg = deg >= 360 ? 360 - deg : deg;
        deg = deg < 0 ? 360 + deg : deg;
        return deg;
    }

    /// <summary>
    /// Quarter mode splits the circle into four 90-degree sectors centred on right, up, left and
    /// down; otherwise it uses eight 45-degree sectors. Each upper bound is inclusive, so 45 is
    /// Right in quarter mode, while 60 is Up there and RU in eight-way mode.
    /// </summary>
    private Direct GetDirect(float deg, bool isQuarterPhase)
    {
        if (isQuarterPhase)
        {
            if (deg <= 45) { return Direct.Right; }
            else
             if (deg <= 135) { return Direct.Up; }
            else
             if (deg <= 225) { return Direct.Left; }
            else
             if (deg <= 315) { return Direct.Down; }
            else
                return Direct.Right;
        }

        if (deg <= 22.5f) { return Direct.Right; }
        else
        if (deg <= 67.5f) { return Direct.RU; }
        else
        if (deg <= 112.5f) { return Direct.Up; }
        else
        if (deg <= 157.5f) { return Direct.LU; }
        else
        if (deg <= 202.5f) { return Direct.Left; }
        else
        if (deg <= 247.5f) { return Direct.LD; }
        else
        if (deg <= 292.5f) { return Direct.Down; }
        else
        if (deg <= 337.5f) { return Direct.RD; }
        else
             return Direct.Right;
    }

    private LinerEnum SetLinerCommend()
    {//單一方向情況
        // Every counted bend also clears isSingleDirection, so this passes only for a stroke whose
        // 8-way direction never changed, and the result is that direction.
        if (fData[0].isSingleDirection && fData[0].bendCount <= 1)
        {
            switch (fData[0].instantDirect)
            {
                case Direct.Right:
                    return LinerEnum.Right;
                case Direct.RU:
                    return LinerEnum.RU;
                case Direct.Up:
                    return LinerEnum.Up;
                case Direct.LU:
                    return LinerEnum.LU;
                case Direct.Left:
                    return LinerEnum.Left;
                case Direct.LD:
                    return LinerEnum.LD;
                case Direct.Down:
                    return LinerEnum.Down;
                case Direct.RD:
                    return LinerEnum.RD;
            }
        }

        return LinerEnum.None;
    }

    private CurveEnum SetCurveCommend()
    {
        // Two to four bends turning one way make a curve, named by the 4-way direction at the
        // start and at the end, so starting Up and ending Right gives UR; pairs that are not a
        // quarter turn give None.
        if (fData[0].isSingleBendDirection && fData[0].bendCount > 1 && fData[0].bendCount <= 4)
        {
            float finalDeg = fData[0].tangentDegree;
            if (GetDirect(finalDeg, true) == Direct.Right)
            {
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Up) return CurveEnum.UR;
                else
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Down) return CurveEnum.DR;
            }
            else

            if (GetDirect(finalDeg, true) == Direct.Up)
            {
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Left) return CurveEnum.LU;
                else
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Right) return CurveEnum.RU;
            }
            else

            if (GetDirect(finalDeg, true) == Direct.Left)
            {
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Down) return CurveEnum.DL;
                else
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Up) return CurveEnum.UL;
            }
            else

            if (GetDirect(finalDeg, true) == Direct.Down)
            {
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Right) return CurveEnum.RD;
                else
                if (GetDirect(fData[0].startTangentDegree, true) == Direct.Left) return CurveEnum.LD;
            }
        }

        return CurveEnum.None;
    }

    private RingEnum SetRingCommend()
    {
        // More than four bends, all turning one way, make a ring in that sense.
        if (fData[0].isSingleBendDirection && fData[0].bendCount > 4)
        {
            if (fData[0].bendDirect == RingEnum.Positive)
            {
                return RingEnum.Positive;
            }
            else

            if (fData[0].bendDirect == RingEnum.Nagative)
            {
                return RingEnum.Nagative;
            }
        }
        return RingEnum.None;
    }

    private SameEnum SetSameCommend(float minGap)
    {
        // Compares only the final 4-way direction of each finger, so paths that differ earlier
        // still match.
        if (fData[0].quarterInstantDirect == fData[1].quarterInstantDirect)
        {
            switch (fData[0].quarterInstantDirect)
            {
                case Direct.Right:
                    return SameEnum.Right;

                case Direct.Up:
                    return SameEnum.Up;

                case Direct.Left:
                    return SameEnum.Left;

                case Direct.Down:
                    return SameEnum.Down;
            }
        }
        return SameEnum.None;
    }

    private ReverseEnum SetReverseCommend(float minGap)
    {
        // Shrinks when the gap between the fingers fell by more than minGap pixels and dilates
        // when it grew by more, so 200 to 150 with 20 gives Srink.
        if (startTwoFingerDistance - endTwoFingerDistance > minGap)
        {
            return ReverseEnum.Srink;
        }
        else

        if (endTwoFingerDistance - startTwoFingerDistance > minGap)
        {
            return ReverseEnum.Dilate;
        }
        return ReverseEnum.None;
    }

    /// <summary>
    /// Priority follows the order of the checks, though one-finger and two-finger phases are never
    /// both set in the same gesture.
    /// </summary>
    private SwipeTypeEnum GetSwipeType()
    {
        if (LinerPhase != LinerEnum.None)
        {
            return SwipeTypeEnum.Liner;
        }

        if (CurvePhase != CurveEnum.None)
        {
            return SwipeTypeEnum.Curve;
        }

        if (RingPhase != RingEnum.None)
        {
            return SwipeTypeEnum.Ring;
        }

        if (SamePhase != SameEnum.None)
        {
            return SwipeTypeEnum.Same;
        }

        if (ReversePhase != ReverseEnum.None)
        {
            return SwipeTypeEnum.Reverse;
        }

        return SwipeTypeEnum.None;
    }

    /// <summary>
    /// Called from the touchCount setter when the first finger lands; restarts the countdown at
    /// commendTime and turns tracking back on.
    /// </summary>
    private void Reset()
    {
        for (int i = 0; i < fData.Length; i++)
        {
            fData[i].ResetSwipeData();
        }
        commendTimeSum = 0;
        touchTimeCount = commendTime;
        maxTouchInACommend = 0;
        isAllFingerExit = false;
        startTwoFingerDistance = 0;
        endTwoFingerDistance = 0;
        swipeType = SwipeTypeEnum.None;
        LinerPhase = LinerEnum.None;
        CurvePhase = CurveEnum.None;
        RingPhase = RingEnum.None;
        SamePhase = SameEnum.None;
        ReversePhase = ReverseEnum.None;
        isTrackTouch = true;
    }
}
