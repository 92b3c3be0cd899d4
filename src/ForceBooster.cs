/*
 * Builds a force vector whose axes are each either fixed or drawn from a range, and applies it to
 * this object's Rigidbody2D, or to its Rigidbody when there is no 2D body. With neither body
 * present, Boost does nothing.
 */
using UnityEngine;


public class ForceBooster : MonoBehaviour {

    [Header("Common")]
    public Vector3 fixedForceValue;
    [Space]
    [Header("Random")]
    public Vector3 randomFromV3;
    public Vector3 randomToV3;
    public bool isXRandom, isYRandom, isZRandom;

    public bool boostOnFirstTime = true;

    [Space]
    Rigidbody2D selfRB2D;
    Rigidbody selfRB3D;

    private void Start()
    {
        selfRB2D = GetComponent<Rigidbody2D>();
        selfRB3D = GetComponent<Rigidbody>();

        if (boostOnFirstTime)
        {
            Boost();
        }
    }

    /// <summary>
    /// Each axis flagged as random uses Random.Range between the matching From and To components,
    /// so every call draws a new value.
    /// </summary>
    Vector3 FinalForceValue()
    {
        var ar_x = isXRandom ? Random.Range(randomFromV3.x, randomToV3.x) : fixedForceValue.x;
        var ar_y = isYRandom ? Random.Range(randomFromV3.y, randomToV3.y) : fixedForceValue.y;
        var ar_z = isZRandom ? Random.Range(randomFromV3.z, randomToV3.z) : fixedForceValue.z;
        return new Vector3(ar_x, ar_y, ar_z);
    }

    /// <summary>
    /// Axes flagged as random still ignore this value.
    /// </summary>
    public void SetFixedUpForce(float f)
    {
        fixedForceValue = new Vector3(0, f, 0);
    }


    [ContextMenu("Boost")]
    public void Boost()
    {
        if (selfRB2D)
        {
            // The Vector2 cast drops the z component.
            selfRB2D.AddForce((Vector2)FinalForceValue());
        }
        else if (selfRB3D)
        {
            selfRB3D.AddForce(FinalForceValue());
        }
    }

}
