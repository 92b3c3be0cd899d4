/*
 * Turns skill hitbox contacts into damage events tagged with the name of the active skill. An
 * entering collider raises OnFirstDamage at once, while a timed overlap scan queues the hit
 * creatures and Update releases them a few per frame. Coroutines switch the hitbox and the combo
 * window on for a set time, and Update keeps the combo particles in step with the combo flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a hit creature with the skill name that was active when it was hit, so listeners know what
/// damaged it.
/// </summary>
public struct Creature_String
{
    public Creature Creature;
    public string String;
    public Creature_String(Creature c, string s)
    {
        Creature = c;
        String = s;
    }
}

public class SkillHandler : MonoBehaviour, IOnTriggerEnterReceive2D
{
    public Collider2D hitBox;
    public bool isComboable;
    public ParticleSystem comboableVFX;
    public AudioClip comboSFX;

    Player _selfPalyer;
    Animator _selfAC;

    public string currentSkillName = "Default";
    public string pastSkillName = "Default";

    public PassCreatureAndStringEvent OnFirstDamage = new PassCreatureAndStringEvent();
    public PassCreatureAndStringEvent OnConstantDamage = new PassCreatureAndStringEvent();
    private List<Creature_String> firstHitVictims = new List<Creature_String>();
    private List<Creature_String> constantHitVictims = new List<Creature_String>();

    /// <summary>
    /// Not read by any code here.
    /// </summary>
    bool isCanComboCheeck = true;

    private void Start()
    {
        _selfPalyer = LevelManager.Instance.player;
        _selfAC = _selfPalyer.GetComponent<Animator>();
    }

    private void Update()
    {
        if (isComboable)
        {
            //调试用
            Debug.DrawLine(transform.position, transform.position + Vector3.up * 5f, Color.blue, 0.05f);
            if (!comboableVFX.isPlaying)
            {
                comboableVFX.Play();
            }
        }
        else
        {
            if (comboableVFX.isPlaying)
            {
                comboableVFX.Stop();
            }
        }
        //伤害分摊
        for (int i = 0; i < 3; i++)
        {
            if (firstHitVictims.Count != 0)
            {
                OnFirstDamage.Invoke(firstHitVictims[0]);
                firstHitVictims.RemoveAt(0);
            }
            else
            { break; }
        }
        for (int i = 0; i < 3; i++)
        {
            if (constantHitVictims.Count != 0)
            {
                OnConstantDamage.Invoke(constantHitVictims[0]);
                constantHitVictims.RemoveAt(0);
            }
            else
            { break; }
        }
    }

    #region <OnStart Hit>
    public void OTEnterReceive2D(Collider2D other)
    {
        Creature TargetC = other.GetComponent<Creature>();
        if (TargetC)
        {
            // Enter hits skip the queue and go to listeners on the same frame.
            OnFirstDamage.Invoke(new Creature_String(TargetC, currentSkillName));
        }
    }
    #endregion

    public void PlayComboSFX()
    {
        GlobalManager.instance.SFXSource.PlayOneShot(comboSFX);
    }

    public void SetIsComboable(bool b)
    {
        isComboable = b;
    }

    public void ActiveComboCheeckForSec(float during)
    {
        StartCoroutine(ComboCheeck(during));
    }

    IEnumerator ComboCheeck(float t)
    {
        // Calls are not tracked, so each coroutine clears the flag when its own time ends, even if
        // a later call is still running.
        if (!isComboable)
        {
            isComboable = true;
        }
        yield return new WaitForSeconds(t);
        if (isComboable)
        {
            isComboable = false;
        }
    }
    public void ActiveHitBoxForSec(float during)
    {
        StartCoroutine(HitBoxCheeck(during));
    }
    public void HitConstantlyForSec(float during)
    {
        StartCoroutine(HitBoxCheeck(during));
        // Order matters: HitBoxCheeck enables the hitbox before its first yield, so the enabled
        // check in Hit5perSec passes.
        StartCoroutine(Hit5perSec( during));
    }

    IEnumerator HitBoxCheeck(float t)
    {
        if (!hitBox.enabled)
        {
            hitBox.enabled = true;
        }
        yield return new WaitForSeconds(t);
        if (hitBox.enabled)
        {
            hitBox.enabled = false;
        }
    }

    IEnumerator Hit5perSec(float duration)
    {
        // The check runs once at start; if the hitbox is off then, no ticks happen at all.
        if (hitBox.enabled)
        {
            WaitForSeconds w = new WaitForSeconds(0.2f);
            // The scan repeats about every 0.2 s for roughly duration seconds, and the float step
            // makes the exact tick count depend on rounding.
            for (float i = 0; i < duration; i += 0.2f)
            {
                //取Enemy类型的对象
                Collider2D[] results = new Collider2D[10];
                ContactFilter2D filter = new ContactFilter2D();
                filter.useLayerMask = true;
                filter.useTriggers = true;
                filter.SetLayerMask(LayerMask.GetMask("Enemy"));
                int targetAmt = hitBox.OverlapCollider(filter, results);
                for (int j = 0; j < targetAmt; j++)
                {
                    Creature c = results[j].GetComponent<Creature>();
                    if (c != null)
                    {
                        constantHitVictims.Add(new Creature_String(c, currentSkillName));
                    }
                }
                yield return w;
            }
        }
    }
    public void ShakeCamera(float Influence)
    {
        var explosionShake = EZCameraShake.CameraShaker.Instance.ShakeOnce(0.5f, 15f, 0.1f, 0.6f);
        // Movement strength grows with Influence, 1.5 units per unit of Influence on every axis.
        explosionShake.PositionInfluence = Vector3.one * Influence * 1.5f;
    }
    public void SwitchSkillNameTo(string name)
    {
        // The previous name is kept before switching; Player.Sweep fires only while the current
        // name is "Default".
        pastSkillName = currentSkillName;
        currentSkillName = name;
    }
}
