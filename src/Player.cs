/*
 * Player creature that turns saved upgrade levels into stats and loadout, then fires the shared
 * level Launcher when a mouse or A-key release arrives. DataLoad runs in Awake, reading curves
 * from holder and choosing the weapon and ammo prefabs, and it takes the Launcher from
 * LevelManager, which must already exist. Sweep fires only when the cooldown has run out, the
 * player is grounded and alive, and SkillHandler reports the "Default" skill. A balance mode calls
 * SweepTest every frame to measure shots per second.
 */
using UnityEngine;

public class Player : Creature
{
    public Tongue tongue;
    public AudioClip sweepClip;
    public Transform weaponTrans;


    [Space]
    [Header("BalanceAdjustment")]
    public bool isBalanceAdjustment;
    public float totaltime=0;
    public int sweeptimes=0;
    public int sweepSuccesstimes = 0;
    public int APS_AVG=0;
    /// <summary>
    /// Static, so the last loaded player overwrites it for all readers.
    /// </summary>
    public static float estimatedBasicDPS;
    public SkillHandler skillHandler;
    public float sweepCD = 0.5f;
    private float sweepCDCounter;
    private Launcher launcher;
    private ParticlePlayer _pPlayer;

    public override void Awake()
    {
        base.Awake();
        DataLoad();
    }

    private void DataLoad()
    {
        startAP =holder.APValueCurve.Evaluate(GlobalManager.pData.atkPowerLevel);
        float ASV = holder.ASValueCurve.Evaluate(GlobalManager.pData.atkSpeedLevel);
        // Attack speed is shots per second, so its inverse is the cooldown: an ASV of 2 gives 0.5
        // s.
        sweepCD = 1 / ASV;
        maxHP = holder.maxHpCurve.Evaluate(GlobalManager.pData.maxHpLevel);
        // With startAP 10 and ASV 2 this gives 10 × 2 × (1 − 0.0532) ≈ 18.94.
        estimatedBasicDPS =startAP * ASV * (1 - ASV * 0.0266f);

        //换武器
        int idxToPick;
        // A name missing from the map leaves idxToPick at 0, so the first weapon prefab is used.
        GlobalManager.weaponNameToIdx.TryGetValue(GlobalManager.pData.SelectedWeponName, out idxToPick);
        Instantiate(holder.weaponRef[idxToPick], weaponTrans.position, Quaternion.identity, weaponTrans);
        //换子弹
        launcher = LevelManager.Instance.launcher;
        int ammoidxToPick;
        GlobalManager.ammoNameToIdx.TryGetValue(GlobalManager.pData.SelectedAmmoPatternName, out ammoidxToPick);
        launcher.projectile = holder.ammoRef[ammoidxToPick].gameObject;
        launcher.Pattern.sprite = holder.ammoRef[ammoidxToPick].heapSprite;
        //瞄准偏差
        launcher.accuracy = GlobalManager.pData.atkSpeedLevel / 10f;
    }

    public override void Start()
    {
        base.Start();
        _pPlayer = GetComponent<ParticlePlayer>();
        launcher.floatingRatio = floatingDamageRatio;
        // Starting the counter full means the first sweep also waits one cooldown.
        sweepCDCounter = sweepCD;
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.A))
        {
            Sweep();
        }
        // The counter counts down and is clamped at zero so Sweep's "<= 0" test holds once the
        // cooldown has run out.
        sweepCDCounter = sweepCDCounter > 0 ? sweepCDCounter - Time.deltaTime : 0;
        if (isBalanceAdjustment)
        {
            totaltime += Time.deltaTime;
            SweepTest();
        }
    }

    public void CreateVFXInWeaponTransWithIdx(int i)
    {
        _pPlayer.SetWorldPoint(weaponTrans.position);
        _pPlayer.CreateFxInWorldPoint(i);
    }

    public void Sweep()
    {
        if (sweepCDCounter <= 0 && selfGT.isGrounded && currHP > 0 && skillHandler.currentSkillName == "Default")
        {
            selfAC.SetTrigger("sweepTrigger");
            launcher.Initial(currAP,floatingDamageRatio);
            // The end position of the first recorded swipe picks the force on each axis, and the
            // ±100 offset gives spread around it.
            Vector2 forceRatio = SwipeManager.inst.fData[0].endPosRatio;
            Vector2 randomOffset = new Vector2(100, 100);
            launcher.SetForce(forceRatio, randomOffset);
            launcher.Fire(.0f);
            gmInstance.SFXSource.PlayOneShot(sweepClip);

            sweepCDCounter = sweepCD;
        }
    }
    public void SweepTest()
    {
        // Every frame counts as an attempt; only frames that pass the same checks as Sweep count
        // as successes.
        ++sweeptimes;
        if (sweepCDCounter <= 0 && selfGT.isGrounded && currHP > 0 && skillHandler.currentSkillName == "Default")
        {
            ++sweepSuccesstimes;
            launcher.Initial(currAP, floatingDamageRatio);
            float ayfactor = 0.8f;
            float axfactor = 0.3f;
            // Fixed ratio: 0.8 is passed as the x ratio and 0.3 as the y ratio.
            Vector2 forceRatio = new Vector2(ayfactor, axfactor);
            Vector2 randomOffset = new Vector2(100, 100);
            launcher.SetForce(forceRatio, randomOffset);
            launcher.Fire(.0f);
            gmInstance.SFXSource.PlayOneShot(sweepClip);

            sweepCDCounter = sweepCD;
        }
        // Average successful shots per second over the whole session, floored to an int; 7
        // successes in 2 s gives 3.
        APS_AVG = (int)Mathf.Floor(sweepSuccesstimes / totaltime);
    }

    
    public void TakeFruit(Fruit f,System.Action stretchSuccessCB=null)
    {
        if (currHP > 0 && selfGT.isGrounded)
        {
            // The callback is wrapped so callers may pass null.
            tongue.StretchTo(f, () => { if (stretchSuccessCB != null) stretchSuccessCB(); });
        }
    }

    public override void OnDead()
    {
        selfAC.SetBool("isDead", true);
        // Clearing the tag stops tag-based lookups from finding the dead player.
        tag = "Untagged";
        LevelManager.Instance.OnPlayerDead.Invoke();
    }
}
