using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of Player and Enemy: hit points, mana and attack power, and the damage rule they share.
/// </summary>
public class Creature : MonoBehaviour
{
    [Header("Ability")]
    public float maxHP = 100;
    public float startAP = 5;
    public float floatingDamageRatio = 0.1f;

    [Header("Runtime")]
    public float currHP;
    public float currMP;
    public float currAP;

    protected DataHolder holder;
    protected GroundTester selfGT;
    protected Animator selfAC;
    protected GlobalManager gmInstance;

    public virtual void Awake()
    {
        holder = GlobalManager.dHoder;
        selfAC = GetComponent<Animator>();
        selfGT = GetComponentInChildren<GroundTester>();
        gmInstance = GlobalManager.instance;
    }

    public virtual void Start()
    {
        currHP = maxHP;
        currAP = startAP;
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Deals ap varied by ±floatingRatio, e.g. 10 with 0.1 deals 9 to 11. HP stops at zero, and
    /// OnDead runs on the hit that reaches it. Returns false for no creature or one already at 0
    /// HP, so a projectile passes through the dead.
    /// </summary>
    public static bool Damage(Creature c, float ap, float floatingRatio)
    {
        if (c == null || c.currHP <= 0)
            return false;

        float damage = ap * Random.Range(1 - floatingRatio, 1 + floatingRatio);
        c.currHP = Mathf.Max(c.currHP - damage, 0);
        c.PopTextUI(damage.ToString("0"), c.transform.position, Color.white);

        if (c.currHP == 0)
            c.OnDead();

        return true;
    }

    public void RegenerateHP(float amount)
    {
        currHP = Mathf.Min(currHP + amount, maxHP);
    }

    public void RegenerateMP(float amount)
    {
        currMP += amount;
    }

    public void PopTextUI(string text, Vector3 position, Color color)
    {
        GameObject pop = Instantiate(gmInstance.TextPopVFX, position, Quaternion.identity);
        Text popText = pop.GetComponentInChildren<Text>();
        popText.text = text;
        popText.color = color;
    }

    public virtual void OnDead()
    {
    }
}
