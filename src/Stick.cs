/*
 * Stick skills read from same-direction swipes: Up from the default state starts StickUp, and Down
 * inside its combo window chains into StickDown. Each skill runs only when the weapon is awake,
 * the player has HP left and MP covers the cost, then pays the MP, renames the skill handler's
 * skill and fires the matching animator trigger. Hits return through the handler's first-damage
 * event, keyed by the name sent with each hit.
 */
using UnityEngine;

public class Stick : Weapon
{
    [Header("Advance")]
    public float stickUpCost;
    public float stickDownCost;

    public AudioClip hitSFX;

    public override void Start()
    {
        base.Start();

        SwipeManager.inst.OnSameCMD.AddListener(OnSameCMD);

        _skHandler.OnFirstDamage.AddListener(SkillDamage);
    }

    public void OnSameCMD(int phase)
    {
        SameEnum commend = (SameEnum)phase;

        if(commend == SameEnum.Up)
        {
			if(_skHandler.currentSkillName == "Default")
                StickUp();
        }
        else if(commend == SameEnum.Down)
        {
            if(_skHandler.isComboable)
                if (_skHandler.currentSkillName == "StickUp")
                {
                    _skHandler.PlayComboSFX();
                    StickDown();
                }
        }
    }

    private void SkillDamage(Creature_String sample)
    {
        // Damage scales from estimatedBasicDPS: at 100, StickUp deals 14.4 and StickDown 26; any
        // other name is ignored.
        switch (sample.String)
        {
            case "StickUp":
                Creature.Damage(sample.Creature, Player.estimatedBasicDPS * .144f, _player.floatingDamageRatio);
                ((Enemy)sample.Creature).KnockBack(.2f, UnityEngine.Random.Range(1.8f, 2.2f), true);
                GlobalManager.instance.SFXSource.PlayOneShot(hitSFX);
                break;

            case "StickDown":
                Creature.Damage(sample.Creature, Player.estimatedBasicDPS * .26f, _player.floatingDamageRatio);
                ((Enemy)sample.Creature).KnockBack(UnityEngine.Random.Range(.3f, .5f), -1f, true);
                GlobalManager.instance.SFXSource.PlayOneShot(hitSFX);
                break;

            default:
                break;
        }
    }

    private void StickUp()
    {
        if(isAwake)
            if(_player.currHP > 0f)
                if(_player.currMP >= stickUpCost)
                {
                    // MP is paid before the animation starts, so a cost equal to current MP leaves
                    // exactly zero.
                    _player.currMP -= stickUpCost;

                    _skHandler.SwitchSkillNameTo("StickUp");

                    _playerAC.SetTrigger("StickUpTrigger");
                }
    }

    private void StickDown()
    {
        if(isAwake)
            if(_player.currHP > 0f)
                if(_player.currMP >= stickDownCost)
                {
                    _player.currMP -= stickDownCost;

                    _skHandler.SwitchSkillNameTo("StickDown");

                    _playerAC.SetTrigger("StickDownTrigger");
                }
    }
}
