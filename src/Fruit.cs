/*
 * Clickable fruit that heals a player. Start sets its HP and MP amounts from two curves evaluated
 * at the saved fruit level. A click hands the fruit to the player's TakeFruit together with a
 * callback that plays the click animation, and Effect applies the healing. OnEnable moves the
 * fruit back to its root point and fades it in, so a hidden fruit can be shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Fruit : MonoBehaviour , IPointerClickHandler
{
    public HpMp cureAmount;

    public GameObject VFX;
    public AudioClip SFX;
    public AudioClip clickSFX;

    Transform _rootTrans;

    SpritesFader _sFader;

    float _tastCounter;

    private void Start()
    {
        var ar_lv = GlobalManager.pData.fruitLevel;
        var ar_hp = GlobalManager.dHoder.fruitHPCurve.Evaluate(ar_lv);
        var ar_mp = GlobalManager.dHoder.fruitMPCurve.Evaluate(ar_lv);
        cureAmount = new HpMp(ar_hp, ar_mp);
    }


    public void OnPointerClick(PointerEventData e)
    {
        LevelManager.Instance.player.TakeFruit(
            this,()=> { StartCoroutine(ClickFX()); }
            );
    }

    IEnumerator ClickFX()
    {
        GlobalManager.instance.SFXSource.PlayOneShot(clickSFX);

        // Scale shrinks from 1.8 toward 1 over half a second: at f = 0.25, process is 0.5 and
        // scale is 1.4. The loop exits before process reaches 1, and OnEnable resets the scale the
        // next time the fruit is activated.
        for (float f = 0; f < 0.5f; f += Time.deltaTime)
        {
            var process = f / 0.5f;
            transform.localScale = Vector3.one + Vector3.one * (1 - process) * 0.8f;

            yield return 0;
        }
    }

    public void SetRootTrans(Transform t)
    {
        _rootTrans = t;
    }


    private void OnEnable()
    {
        transform.position = _rootTrans ? _rootTrans.position : transform.position;
        transform.localScale = Vector3.one;

        if (!_sFader)
        {
            _sFader = GetComponent<SpritesFader>();
        }
        _sFader.StartFadeIn();
    }

    /// <summary>
    /// Does nothing when the player's current HP is 0 or less. Amounts are shown rounded to whole
    /// numbers.
    /// </summary>
    public virtual void Effect(Player p)
    {
        if (p.currHP > 0)
        {
            if (VFX)
            {
                Instantiate(VFX, transform.position, Quaternion.identity);
            }
            if (SFX)
            {
                GlobalManager.instance.SFXSource.PlayOneShot(SFX);
            }

            p.RegenerateHP(cureAmount.hp);
            p.PopTextUI(cureAmount.hp.ToString("0"), transform.position, new Color32(245, 130, 128, 255));

            p.RegenerateMP(cureAmount.mp);
            p.PopTextUI(cureAmount.mp.ToString("0"), transform.position, new Color32(70, 210, 250, 255));
        }
    }



}
