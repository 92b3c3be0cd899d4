/*
 * Rake skills read from same-direction swipes: Down from the default state starts RakeDown, and
 * Right during its combo window chains into RakeHook. Each skill spends MP only when the weapon is
 * awake, the player is alive and MP covers the cost, then renames the skill handler's skill and
 * fires the animation trigger. Hits come back through the handler's first-damage event and are
 * scaled from the player's estimated basic DPS.
 */
using UnityEngine;

public class Rake : Weapon
{
    [Header("Advance")]
    public float rakeDownCost;
    public float rakeHookCost;
    [Space]
    public AudioClip rakeHitSFX;

    public override void Start()
    {
        base.Start();

        SwipeManager.inst.OnSameCMD.AddListener(OnSameCMD);

        _skHandler.OnFirstDamage.AddListener(SkillDamage);
    }

    public void OnSameCMD(int phase)
    {
        SameEnum commend = (SameEnum)phase;

        if(commend == SameEnum.Down)
        {
            if (_skHandler.currentSkillName == "Default")
                RakeDown();
        }
        else if(commend == SameEnum.Right)
        {
            // Right acts only as a combo here; from the default state it does nothing for the
            // rake.
            if (_skHandler.isComboable)
                if (_skHandler.currentSkillName == "RakeDown")
                {
                    _skHandler.PlayComboSFX();
                    RakeHook();
                }
        }
    }

    private void SkillDamage(Creature_String sample)
    {
        // RakeDown is matched on the hit's own name, while the RakeHook branch is matched on the
        // handler's current skill name; at estimatedBasicDPS 100 they deal 12 and 28.
        if(sample.String == "RakeDown")
        {
            Creature.Damage(sample.Creature, Player.estimatedBasicDPS * .12f, _player.floatingDamageRatio);
            ((Enemy)sample.Creature).KnockBack(-.2f, .9f, true);
            GlobalManager.instance.SFXSource.PlayOneShot(rakeHitSFX);
        }
        else if (_skHandler.currentSkillName == "RakeHook")
        {
            Creature.Damage(sample.Creature, Player.estimatedBasicDPS * .28f, _player.floatingDamageRatio);
            ((Enemy)sample.Creature).KnockBack(UnityEngine.Random.Range(1.3f, 1.7f), UnityEngine.Random.Range(1f, 1.4f), true);
            GlobalManager.instance.SFXSource.PlayOneShot(rakeHitSFX);
        }
    }

    private void RakeDown()
    {
        if(isAwake)
            if(_player.currHP > 0f)
                if(_player.currMP >= rakeDownCost)
                {
                    _player.currMP -= rakeDownCost;

                    _skHandler.SwitchSkillNameTo("RakeDown");

                    _playerAC.SetTrigger("RakeDownTrigger");
                }
    }

    private void RakeHook()
    {  
        if(isAwake)
            if(_player.currHP > 0f)
                if(_player.currMP >= rakeHookCost)
                {
                    _player.currMP -= rakeHookCost;

                    _skHandler.SwitchSkillNameTo("RakeHook");

                    _playerAC.SetTrigger("RakeHookTrigger");
                }
    }
}
