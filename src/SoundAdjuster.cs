/*
 * Keeps the volume sliders and the AudioMixer parameters in step with the saved player levels, and
 * fades the Master parameter. OnEnable fetches the mixer, then runs SetUI and SetVolume; each
 * slider handler stores its level and reapplies it through volumeCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SoundAdjuster : MonoBehaviour
{
    public AudioClip sfxSample;
    public Slider bgmSlider, sfxSlider;

    [Space]
    [Header("Necessary")]
    public AnimationCurve volumeCurve;

    private AudioMixer _mixer;

    private void OnEnable() 
    {
        _mixer = GlobalManager.dHoder.mainMixer;

        SetUI();
        SetVolume();
    }

    public void SetUI()
    {
        if(bgmSlider) bgmSlider.value = GlobalManager.pData.bgmLevel;
        if(sfxSlider) sfxSlider.value = GlobalManager.pData.sfxLevel;
    }

    public void SetVolume()
    {
        if(_mixer)
        {
            // volumeCurve turns each stored slider level into the value written to its exposed
            // mixer parameter.
            _mixer.SetFloat("bgmVolume", volumeCurve.Evaluate(GlobalManager.pData.bgmLevel));
            _mixer.SetFloat("sfxVolume", volumeCurve.Evaluate(GlobalManager.pData.sfxLevel));
        }
    }

    public void FadeInMaster()
    {
        if(_mixer)
            StartCoroutine(Fade(-80, 0, 0.8f));
    }

    public void FadeOutMaster()
    {
        if(_mixer)
            StartCoroutine(Fade(0, -80, 0.8f));
    }

    public void SetBGMLevel(float normal)
    {
        GlobalManager.pData.bgmLevel = normal;
        
        SetVolume();
    }

    public void SetSFXLevel(float normal)
    {
        GlobalManager.pData.sfxLevel = normal;

        SetVolume();

        // The sample plays after the level is applied, so it is heard at the new SFX volume.
        GlobalManager.instance.SFXSource.PlayOneShot(sfxSample);
    }

    private IEnumerator Fade(float from, float to, float duration)
    {
        float gap = to-from;
        for(float f = 0; f < duration; f += Time.deltaTime)
        {
            float ratio = f/duration;
            // Linear interpolation, e.g. FadeOutMaster at 0.4 s of 0.8 gives -40; the set after
            // the loop lands exactly on the target.
            float current = from + gap*ratio;

            if(_mixer) _mixer.SetFloat("Master", current);

            yield return 0;
        }

        if(_mixer) _mixer.SetFloat("Master", to);
    }
}
