/*
 * Projectile variant that skips damage and, on any tagged hit, spawns its minion and hitFX, then
 * destroys itself.
 */
using UnityEngine;

public class SummonProjectile : Projectile
{
	public GameObject minion;

	public override void CollisionProcess(Collider2D other)
	{
		Instantiate(minion, transform.position, Quaternion.identity);

		if(hitFX)
			Instantiate(hitFX, transform.position, Quaternion.identity);
		
		Destroy(gameObject);
	}
}
