/*
 * Spawns a projectile at launchPoint and later pushes it with a random force. CreateAmmo keeps one
 * loaded projectile, SetForce picks the force window from two curves, and ReleaseAmmo makes the
 * body dynamic, applies the force and detaches it. Fire and FireInPoint run these two steps in
 * order with a delay, and AutoLaunch repeats Fire on a cooldown.
 */
using System.Collections;
using UnityEngine;

public class Launcher : MonoBehaviour
{
    public Creature apInheritCreature;
    public Transform launchPoint;
    public SpriteRenderer Pattern;
    public GameObject projectile;
    public GameObject loadedProjectile;
    public float ap = 5;

    public Vector2 xForceRange;
    public Vector2 yForceRange;

    [Header("Advance")]
    [Range(0, 1)]
    public float accuracy = 1;
    public float autoLaunchCD;
    public float floatingRatio;

    public Vector2 fullForce;
    public AnimationCurve xFactor;
    public AnimationCurve yFactor;

    private void Awake()
    {
        // Auto fire is checked only here, so a cooldown set after Awake does not start it.
        if (autoLaunchCD > 0)
        {
            StartCoroutine(AutoLaunch());
        }
    }

    public void Initial(float _ap, float _floatingRatio)
    {
        ap = _ap;
        floatingRatio = _floatingRatio;
    }

    public void SetForce(Vector2 ratio, Vector2 offset)
    {
        // Each range is centred on curve(ratio) times fullForce and widened by offset on both
        // sides; for example, a curve value of 0.6, a fullForce.x of 1000 and an offset.x of 100
        // give (500, 700).
        xForceRange = new Vector2(xFactor.Evaluate(ratio.x) * fullForce.x - offset.x, xFactor.Evaluate(ratio.x) * fullForce.x + offset.x);
        yForceRange = new Vector2(yFactor.Evaluate(ratio.y) * fullForce.y - offset.y, yFactor.Evaluate(ratio.y) * fullForce.y + offset.y);
    }

    public GameObject CreateAmmo(Transform parent = null)
    {
        // Only one projectile is held at a time: while one is loaded, later calls return it
        // unchanged and ignore parent.
        if (loadedProjectile == null)
        {
            GameObject newObj = Instantiate(projectile, launchPoint.position, Quaternion.identity, parent);
            if (parent)
            {
                newObj.transform.rotation = parent.rotation;
            }
            Projectile pj = newObj.GetComponent<Projectile>();
            // An assigned creature supplies its live AP and floating ratio; otherwise the values
            // set through Initial or the inspector are used.
            if (apInheritCreature)
            {
                pj.ap = apInheritCreature.currAP;
                pj.floatingRatio = apInheritCreature.floatingDamageRatio;
            }
            else
            {
                pj.ap = ap;
                pj.floatingRatio = floatingRatio;
            }
            loadedProjectile = newObj;
        }
        return loadedProjectile;
    }

    void CreateAmmoInPoint()
    {
        CreateAmmo(launchPoint);
    }

    public void ReleaseAmmo()
    {
        if (loadedProjectile)
        {
            Rigidbody2D rb = loadedProjectile.GetComponent<Rigidbody2D>();
            rb.bodyType = RigidbodyType2D.Dynamic;
            rb.constraints = RigidbodyConstraints2D.None;
            // Lower accuracy adds extra spread: at accuracy 1 the term is zero, and at 0 it adds
            // up to ±150 on top of the range pick.
            float selectedForceX = Random.Range(xForceRange.x, xForceRange.y) + (1 - accuracy) * 300 * (Random.value - 0.5f);
            float selectedForceY = Random.Range(yForceRange.x, yForceRange.y) + (1 - accuracy) * 300 * (Random.value - 0.5f);
            rb.AddForce(new Vector2(selectedForceX, selectedForceY));
            // Unparenting stops the projectile from following launchPoint after release, and
            // clearing the field lets CreateAmmo spawn the next one.
            loadedProjectile.transform.SetParent(null);
            loadedProjectile = null;
        }
    }

    public void Fire(float secToRelease = 0)
    {
        StartCoroutine(FireProcess(secToRelease));
    }
    public void FireInPoint(float secToRelease = 0)
    {
        StartCoroutine(FireProcess(secToRelease, launchPoint));
    }

    IEnumerator FireProcess(float secToRelease = 0, Transform ammoParent = null)
    {
        CreateAmmo(ammoParent);
        yield return new WaitForSeconds(secToRelease);
        ReleaseAmmo();
    }

    IEnumerator AutoLaunch()
    {
        Fire();
        yield return new WaitForSeconds(autoLaunchCD);
        // The coroutine restarts itself instead of looping, so setting autoLaunchCD to zero or
        // less stops the chain after the current shot.
        if (autoLaunchCD > 0)
        {
            StartCoroutine(AutoLaunch());
        }
    }
}
