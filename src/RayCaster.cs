/*
 * Each frame casts a 2D ray from this object along a fixed direction, hitting only the named
 * layer, and publishes whether something was hit and which collider it was.
 */
using UnityEngine;


public class RayCaster : MonoBehaviour
{
    public Vector2 direction = Vector2.left;
    public float detectRange = 5;
    public float detectRangeOffsetRate = 0.2f;

    [Header("Runtime")]
    public bool isCasting;
    public Collider2D castCollider2D;

    public string layerMaskName = "Blocking Layer";

    [Header("Debug")]
    public Color lineColor = Color.red;

    Vector2 _dir;
    float _dRange;

    private void Start()
    {
        _dir = direction.normalized;
        // The range is randomised once per object: detectRange 5 with rate 0.2 gives a value
        // between 4 and 6.
        _dRange = detectRange * Random.Range(1 - detectRangeOffsetRate, 1 + detectRangeOffsetRate);
    }

    void Update()
    {
        RaycastHit2D rc = Physics2D.Raycast(transform.position, _dir * _dRange, _dRange,
                                                  LayerMask.GetMask(layerMaskName));

        // A RaycastHit2D converts to true only when a collider was hit.
        isCasting = rc;
        castCollider2D = isCasting ? rc.collider : null;


        Debug.DrawRay(transform.position, _dir * _dRange, lineColor, 0.1f);
    }

}
