/*
 * Axe skills driven by swipe commands: a Right swipe from the default state starts AxeThrow, and a
 * Dilate reverse command during the throw's combo window chains into AxeArray. Each skill checks
 * awake, HP and MP, pays its cost, renames the shared skill handler's current skill and fires an
 * animator trigger. Damage arrives later through the handler's events, where the name carried with
 * each hit picks the damage share, knockback and sound.
 */
using UnityEngine;

public class Axe : Weapon
{
    [Header("Advance")]
    public float axeThrowCost;
    public float axeArrayCost;
    [Space]
    public AudioClip axeHitSFX;

    public override void Start()
    {
        // base.Start must run first, because it sets _skHandler and _player, which the listeners
        // below rely on.
        base.Start();

        SwipeManager.inst.OnSameCMD.AddListener(OnSameCMD);
        SwipeManager.inst.OnReverseCMD.AddListener(OnReverseCMD);

        _skHandler.OnFirstDamage.AddListener(SkillDamage);
        _skHandler.OnConstantDamage.AddListener(SkillDamageConstantly);
    }

    public void OnSameCMD(int phase)
    {
        SameEnum commend = (SameEnum)phase;

        if(commend == SameEnum.Right)
            if(_skHandler.currentSkillName == "Default")
                AxeThrow();
    }

    public void OnReverseCMD(int phase)
    {
        ReverseEnum commend = (ReverseEnum)phase;

        // AxeArray is reachable only as a combo from AxeThrow, never from the default state.
        if (commend == ReverseEnum.Dilate)
            if (_skHandler.isComboable)
                if (_skHandler.currentSkillName == "AxeThrow")
                {
                    _skHandler.PlayComboSFX();
                    AxeArray();
                }
    }

    private void SkillDamage(Creature_String sample)
    {
        if (sample.String == "AxeThrow")
        {
            Creature.Damage(sample.Creature, Player.estimatedBasicDPS * .225f, _player.floatingDamageRatio);
            ((Enemy)sample.Creature).KnockBack(.3f, .4f, true);
            GlobalManager.instance.SFXSource.PlayOneShot(axeHitSFX);
        }
    }

    private void SkillDamageConstantly(Creature_String sample)
    {
        if (sample.String == "AxeArray")
        {
            // AxeArray hits repeatedly through the constant-damage event with a small share; at
            // estimatedBasicDPS 100 each tick deals 7.5, against AxeThrow's single 22.5.
            Creature.Damage(sample.Creature, Player.estimatedBasicDPS * .075f, _player.floatingDamageRatio);
            ((Enemy)sample.Creature).KnockBack(UnityEngine.Random.Range(-.2f, .6f), .6f, true);
            GlobalManager.instance.SFXSource.PlayOneShot(axeHitSFX);
        }
    }

    private void AxeThrow()
    {
        if (isAwake)
            if (_player.currHP > 0f)
                if (_player.currMP >= axeThrowCost)
                {
                    _player.currMP -= axeThrowCost;

                    _skHandler.SwitchSkillNameTo("AxeThrow");

                    _playerAC.SetTrigger("AxeThrowTrigger");
                }
    }

    private void AxeArray()
    {
        if (isAwake)
            if(_player.currHP > 0f)
                if (_player.currMP >= axeArrayCost)
                {
                    _player.currMP -= axeArrayCost;

                    _skHandler.SwitchSkillNameTo("AxeArray");

                    _playerAC.SetTrigger("AxeArrayTrigger");
                }
    }
}
