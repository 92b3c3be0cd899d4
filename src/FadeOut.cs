/*
 * Fades a Text, Image or SpriteRenderer on the same object to transparent after a delay, and can
 * then destroy a target object. Start takes the first of those three components it finds, in that
 * order, and wraps a SpriteRenderer in SpriteRendererGraphic, so the fade coroutine can handle all
 * three through one Graphic color property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class FadeOut : MonoBehaviour
{

    public float delay;
    public float duration = 1f;
    public bool destoryWhenAlpha0;
    public GameObject distoryObj;
  
    Text selfText;
    Image selfImage;
    SpriteRenderer selfSprite;
    Graphic graphic;


    public FadeOut(float _delay, float _duration, bool _destoryWhenAlpha0 = false, GameObject _distoryObj = null)
    {
        delay = _delay;
        duration = _duration;
        destoryWhenAlpha0 = _destoryWhenAlpha0;
        distoryObj = _distoryObj;
    }

    private void Start()
    {
        selfText = GetComponent<Text>();
        selfImage = GetComponent<Image>();
        selfSprite = GetComponent<SpriteRenderer>();

        if (selfText)
        {
            graphic = selfText;
        }
        else if (selfImage)
        {
            graphic = selfImage;
        }
        else if (selfSprite)
        {
            graphic = new SpriteRendererGraphic(selfSprite);
        }

        // When no target is set, the object that carries this component is the one destroyed.
        if (distoryObj == null)
        {
            distoryObj = gameObject;
        }

        StartCoroutine(FadeOutProcess());
    }

    IEnumerator FadeOutProcess()
    {
        yield return new WaitForSeconds(delay);

        // The starting alpha is captured once, so each frame removes the same share of it. With
        // alpha 1, duration 2 and a 0.02 s frame, each frame subtracts 0.01 and alpha reaches 0
        // after about 2 seconds.
        float nowA = graphic.color.a;
        while (graphic.color.a > 0)
        {
            graphic.color -= new Color(0, 0, 0, nowA * Time.deltaTime / duration);
            yield return 0;
        }

        if (destoryWhenAlpha0 && graphic.color.a <= 0)
        {
            Destroy(distoryObj);
        }

    }
}
/// <summary>
/// Adapter that passes color reads and writes straight to the wrapped SpriteRenderer.
/// </summary>
public class SpriteRendererGraphic : Graphic
{
    SpriteRenderer sr;
    public SpriteRendererGraphic(SpriteRenderer _sR)
    {
        sr = _sR;
    }

    public override Color color
    {
        get
        {
            return sr.color;
        }

        set
        {
            sr.color = value;
        }
    }
}
