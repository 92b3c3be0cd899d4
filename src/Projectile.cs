/*
 * Damaging projectile that reacts to trigger hits on objects tagged castTag, passing its ap and
 * floatingRatio to Creature.Damage.
 */
using UnityEngine;
using UnityEngine.Events;

public class Projectile : MonoBehaviour
{
    public string castTag = "Enemy";

    [Space]
    [HideInInspector] public float floatingRatio;
    [Space]
    public Sprite heapSprite;
    public GameObject hitFX;

    public string ammoName     = "Dust";
    public int[] prices        = new int[] { -1, -1, -1, -1 };
    [HideInInspector] public float ap = 1;

    [SerializeField]
    public UnityEvent OnHit;
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag(castTag))
        {
            CollisionProcess(other);
			// OnHit fires after CollisionProcess even when the damage did not succeed.
			OnHit.Invoke();
		}
    }

	public virtual void CollisionProcess(Collider2D other)
	{
		Creature c = other.GetComponent<Creature>();
		bool isDamageSucceed = Creature.Damage(c, ap, floatingRatio);

		// Only a successful hit spawns hitFX and removes the projectile; after a failed one it
		// keeps flying.
		if(isDamageSucceed)
		{
			if(hitFX)
				Instantiate(hitFX, transform.position, transform.rotation);
			
			Destroy(gameObject);
		}
	}
}
