/*
 * Applies the saved language index to a sprite, an image, and a text with its font, each picked
 * from per-language arrays. The index is stored in PlayerPrefs and defaults to the value from
 * GlobalManager.dHoder. Changing the index saves it and applies it again on every
 * LanguageSwitcher.
 */
using UnityEngine;
using UnityEngine.UI;


public class LanguageSwitcher : MonoBehaviour
{
    public bool isUseSprite;
    public SpriteRenderer sprite;
    public Sprite[] sSamples;
    [Space]
    public bool isUseImage;
    public Image image;
    public Sprite[] iSamples;
    [Space]
    public bool isUseText;
    public Text text;
    public Font[] fSamples;
    public string[] tSamples;



    public void OnEnable()
    {
        // The index is used directly, so each enabled array needs at least index + 1 entries.
        int k = PlayerPrefs.GetInt("SelectedLanguageIndex", GlobalManager.dHoder.defaultLanguageIndex);

        if (isUseSprite)
        {
            sprite.sprite = sSamples[k];
        }

        if (isUseImage)
        {
            image.sprite = iSamples[k];
        }

        if (isUseText)
        {
            text.text = tSamples[k];
            text.font = fSamples[k];
        }
    }

    /// <summary>
    /// delta = -1 or 1 用于切换上一个 or 下一个
    /// </summary>
    /// <param name="delta"></param>
    public void AdjustLanguageIdx(int delta = 1)
    {
        int i = PlayerPrefs.GetInt("SelectedLanguageIndex", GlobalManager.dHoder.defaultLanguageIndex);

        i += delta;
        // The index wraps both ways: with maxLanguageAmt 4, index 3 + 1 becomes 0 and index 0 - 1
        // becomes 3.
        i = i >= GlobalManager.dHoder.maxLanguageAmt ? 0 : i;
        i = i < 0 ? GlobalManager.dHoder.maxLanguageAmt - 1 : i;

        PlayerPrefs.SetInt("SelectedLanguageIndex", i);

        RefreshAllUI();
    }

    public void RefreshAllUI()
    {
        // FindObjectsOfTypeAll also returns inactive instances, so hidden UI is updated as well.
        LanguageSwitcher[] ar_ls = (LanguageSwitcher[])Resources.FindObjectsOfTypeAll(typeof(LanguageSwitcher));

        foreach (var e in ar_ls)
        {
            e.OnEnable();
        }
    }

    /// <summary>
    /// An edit takes effect the next time OnEnable or RefreshAllUI runs.
    /// </summary>
    public void SetIdx0Text(string text)
    {
        tSamples[0] = text;
    }

    public void SetIdx1Text1(string text)
    {
        tSamples[1] = text;
    }

    public void SetIdx2Text2(string text)
    {
        tSamples[2] = text;
    }

    public void SetIdx3Text3(string text)
    {
        tSamples[3] = text;
    }

}
