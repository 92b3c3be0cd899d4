/*
 * Detaches target objects to the scene root and can let their particle systems stop emitting while
 * the existing particles finish.
 */
using UnityEngine;

public class UnparentHandler : MonoBehaviour
{

    public GameObject[] targets;

    [Header("When Unparent")]
    public bool stopParticleEmission;

    public void Unparent()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i].transform.SetParent(null);

            ParticleSystem ar_p = targets[i].GetComponent<ParticleSystem>();
            if (ar_p != null && stopParticleEmission)
            {
                var ar_main = ar_p.main;
                ar_main.loop = false;
                ar_p.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }

    public void UnparentAndDestroySelf()
    {
        // Unparenting first keeps the targets alive, because destroying this object also destroys
        // its children.
        Unparent();
        Destroy(gameObject);
    }

}
