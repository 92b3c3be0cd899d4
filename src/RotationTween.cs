/*
 * Turns this object's local rotation from one set of Euler angles to another after a delay, shaped
 * by an animation curve. Start runs it automatically unless isShotInStart is off, and
 * StartTweenRotation can run it again with the current field values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RotationTween : MonoBehaviour {

    public float delay;
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;
    public float duration = 3f;
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public bool isShotInStart = true;

    private void Start()
    {
        if (isShotInStart)
        {
            StartTweenRotation();
        }
    }

    public void StartTweenRotation()
    {
        StartCoroutine(Tween(from, to, duration, delay));
    }

    /// <summary>
    /// Eases Euler angles from thisFrom toward thisTo along the curve, ending at the curve's value
    /// at 1.
    /// </summary>
    IEnumerator Tween(Vector3 thisFrom, Vector3 thisTo, float thisDuration, float thidDelay)
    {
        Vector3 gap = thisTo - thisFrom;

        yield return new WaitForSeconds(thidDelay);

        for (float f = 0; f < thisDuration; f += Time.deltaTime)
        {
            float progress = f / thisDuration;
            // Example: from 0 to 90 on z, with duration 3 and the linear curve, gives 45 degrees
            // at f = 1.5.
            transform.localRotation = Quaternion.Euler(thisFrom + curve.Evaluate(progress) * gap);
            yield return 0;
        }
        transform.localRotation = Quaternion.Euler(thisFrom + curve.Evaluate(1) * gap);

        // This wait only delays the end of the coroutine; the rotation is already final.
        yield return new WaitForSeconds(thisDuration);
    }

}
