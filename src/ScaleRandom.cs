/*
 * Sets a random local scale once at Start. Each Vector2 range uses x as the lower bound and y as
 * the upper bound.
 */
using UnityEngine;

public class ScaleRandom : MonoBehaviour
{
    public bool isXYConsistent;
    public bool isNormalizeZ;
    public Vector2 fromToXY;
    [Space]
    public Vector2 fromToX;
    public Vector2 fromToY;
    public Vector2 fromToZ;


    private void Start()
    {
        Process();
    }

    private void Process()
    {
        var ar_scaleXY = Random.Range(fromToXY.x, fromToXY.y);
        // When isXYConsistent is set, x and y share one draw from fromToXY, which keeps the aspect
        // ratio. Z is 1 when isNormalizeZ is set.
        var ar_scaleX = isXYConsistent ? ar_scaleXY : Random.Range(fromToX.x, fromToX.y);
        var ar_scaleY = isXYConsistent ? ar_scaleXY : Random.Range(fromToY.x, fromToY.y);
        var ar_scaleZ = isNormalizeZ ? 1 : Random.Range(fromToZ.x, fromToZ.y);
        transform.localScale = new Vector3(ar_scaleX, ar_scaleY, ar_scaleZ);
    }
}
