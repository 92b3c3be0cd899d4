/*
 * Plays clips from its array through an AudioSource; when isMainSFXOP is set, Start replaces the
 * output with the global SFX source.
 */
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour
{
    public AudioSource output;
    public AudioClip[] clips;
    public bool isMainSFXOP;

    // Use this for initialization
    private void Start()
    {
        if (isMainSFXOP)
        {
            output = GlobalManager.instance.SFXSource;
        }
    }

    public void SetOutputSource(AudioSource aSource)
    {
        output = aSource;
    }

    public void PlayClipIndexOneShot(int idx)
    {
        // idx must lie within the clips array.
        output.PlayOneShot(clips[idx]);
    }
}
