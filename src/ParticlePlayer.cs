/*
 * Plays particle systems from samples by index, either in place or as new unparented copies
 * spawned at a stored world point or at a stored transform's position.
 */
using UnityEngine;

public class ParticlePlayer : MonoBehaviour
{
    public Transform spawnTrans;
    public Vector3 spawnWorldPoint;
    public ParticleSystem[] samples;



    public void SetTrans(Transform t)
    {
        spawnTrans = t;
    }

    public void SetWorldPoint(Vector3 p)
    {
        spawnWorldPoint = p;
    }

    public void RestartSample(int idx)
    {
        // Stopping first makes Play start a fresh cycle instead of carrying on from where the
        // system was.
        samples[idx].Stop();
        samples[idx].Play();
    }

    public void EnableGobjWithIdx(int idx)
    {
        samples[idx].gameObject.SetActive(true);
    }

    public void PlayVFXWithIdx(int idx)
    {
        samples[idx].Play();
    }

    public void CreateFxInWorldPoint(int idx)
    {
        Instantiate(samples[idx], spawnWorldPoint, Quaternion.identity);
    }

    public void CreateFxInTrans(int idx)
    {
        Instantiate(samples[idx], spawnTrans.position, Quaternion.identity);
    }
}
