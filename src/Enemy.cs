using UnityEngine;

/// <summary>
/// Attacks through a Launcher on its prefab. On death it pays its rewards into the level's counters
/// and removes itself from the spawner's field.
/// </summary>
public class Enemy : Creature
{
    [Header("Reward")]
    public int coinReward = 1;
    public int crystalReward;

    Rigidbody2D _rb2D;

    public override void Awake()
    {
        base.Awake();
        _rb2D = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// With isOverride the velocity becomes (x, y); otherwise (x, y) is added to it.
    /// </summary>
    public void KnockBack(float x, float y, bool isOverride)
    {
        Vector2 force = new Vector2(x, y);
        _rb2D.velocity = isOverride ? force : _rb2D.velocity + force;
    }

    public override void OnDead()
    {
        LevelManager.Instance.coinCount += coinReward;
        LevelManager.Instance.dustCrystalCount += crystalReward;

        if (coinReward > 0)
        {
            Instantiate(gmInstance.coinPopVFX, transform.position, Quaternion.identity);
            gmInstance.SFXSource.PlayOneShot(gmInstance.coinPopSFX);
        }
        if (crystalReward > 0)
        {
            Instantiate(gmInstance.crystalPopVFX, transform.position, Quaternion.identity);
            gmInstance.SFXSource.PlayOneShot(gmInstance.crystalPopSFX);
        }

        Destroy(gameObject);
    }
}
