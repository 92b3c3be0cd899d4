/*
 * Animates local scale from one vector to another along an animation curve, starting at Start when
 * isShotInStart is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ScaleTween : MonoBehaviour {

    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public float duration = 3f;
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public bool isShotInStart = true;

    private void Start()
    {
        if (isShotInStart)
        {
            StartCoroutine(Tween(from, to, duration));
        }
    }

    IEnumerator Tween(Vector3 thisFrom, Vector3 thisTo, float thisDuration)
    {
        Vector3 gap = thisTo - thisFrom;

        for (float f = 0; f < thisDuration; f += Time.deltaTime)
        {
            float progress = f / thisDuration;
            // Example: from 1 to 2, with duration 3 and the linear curve, gives scale 1.5 at f =
            // 1.5. A curve value above 1 overshoots the target.
            transform.localScale = thisFrom + curve.Evaluate(progress) * gap;
            yield return 0;
        }
        transform.localScale = thisFrom + curve.Evaluate(1) * gap;

        yield return new WaitForSeconds(thisDuration);
    }

}
