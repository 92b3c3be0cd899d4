/*
 * Picks a rotation vector once at Start, with each axis fixed or random. It then either applies
 * the z value once as torque to the Rigidbody2D, or spins the transform by the whole vector in
 * degrees per second every frame. It can also turn the object each frame so that its right axis
 * points along the Rigidbody2D's velocity.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

    [Header("Common")]
    public Vector3 fixedRotateValue;
    [Space]
    [Header("Random")]
    public Vector3 randomFromV3;
    public Vector3 randomToV3;
    public bool isXRandom, isYRandom, isZRandom;
    [Space]
    [Header("Rigidbody2D")]
    public bool isAddZTorqueOnStart2D = false;
    public bool isForwardOrientated2D = false;

    Vector3 rotateResult;

    Rigidbody2D _rb2D;

    private void Start()
    {
        _rb2D = GetComponent<Rigidbody2D>();

        rotateResult = FinalRotateValue(isXRandom, isYRandom, isZRandom);

        // A Rigidbody2D must be on the object when this flag is set.
        if (isAddZTorqueOnStart2D)
        {
            _rb2D.AddTorque(rotateResult.z);
        }
    }

    void Update()
    {
        if (!isAddZTorqueOnStart2D)
        {
            transform.Rotate(rotateResult * Time.deltaTime);
        }

        if (isForwardOrientated2D && _rb2D != null)
        {
            var ar_v = (Vector3)_rb2D.velocity;
            if (ar_v != Vector3.zero)
            {
                // Example: with the right axis along +x and velocity along +y, the angle is 90
                // degrees, so the object turns a quarter turn to face its motion. Zero velocity is
                // skipped because it has no direction.
                float ar_f = Vector2.SignedAngle(transform.right, ar_v);
                transform.rotation *= Quaternion.Euler(0, 0, ar_f);
            }
        }
    }

    Vector3 FinalRotateValue(bool isXRandom, bool isYRandom, bool isZRandom)
    {
        var ar_x = isXRandom ? Random.Range(randomFromV3.x, randomToV3.x) : fixedRotateValue.x;
        var ar_y = isYRandom ? Random.Range(randomFromV3.y, randomToV3.y) : fixedRotateValue.y;
        var ar_z = isZRandom ? Random.Range(randomFromV3.z, randomToV3.z) : fixedRotateValue.z;

        if (isAddZTorqueOnStart2D)
        {
            return new Vector3(ar_x, ar_y, ar_z);
        }
        else
        {
            // Degrees per second; Update scales it by each frame's deltaTime.
            return new Vector3(ar_x, ar_y, ar_z);
        }
    }

}
