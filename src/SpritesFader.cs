/*
 * Fades the alpha of every target SpriteRenderer in or out over duration seconds, keeping each
 * renderer's other colour channels, and reports progress through isFading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpritesFader : MonoBehaviour {

    public float duration = 1;
    public bool isFading;
    public SpriteRenderer[] targets;
    Color[] clrs;
    bool isInited;

    public void StartFadeIn()
    {
        StartCoroutine(FadeProcess(1));
    }

    public void StartFadeOut()
    {
        StartCoroutine(FadeProcess(0));
    }

    void Init()
    {
        clrs = new Color[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            clrs[i] = targets[i].color;
        }
    }

    IEnumerator FadeProcess(float to)
    {
        if (!isInited)
        {
            Init();
        }

        isFading = true;

        // Alpha ramps linearly from 0 when fading in, or from 1 when fading out, whatever the
        // current alpha is. With duration 2, f grows by half of each frame's deltaTime.
        // SetAlphaAll then snaps every renderer to the exact end value.
        for (float f = 0; f < 1; f += Time.deltaTime / duration)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                clrs[i].a = to == 1 ? f : 1 - f;
                targets[i].color = clrs[i];
            }

            yield return 0;
        }

        SetAlphaAll(to);
        isFading = false;
    }

    void SetAlphaAll(float value)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            clrs[i].a = value;
            targets[i].color = clrs[i];
        }
    }

}
