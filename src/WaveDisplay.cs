/*
 * Every frame writes LevelManager's current wave into waveTxt, formatted by WaveText.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveDisplay : MonoBehaviour
{
    public Text waveTxt;

    private LevelManager _lm;

    private void Start()
    {
        _lm = LevelManager.Instance;
    }

    private void Update()
    {
        waveTxt.text = WaveText(_lm.wave, _lm.maxWave);
    }

    private string WaveText(int cuWav, int mxWav)
    {
        // A maxWave of 0 shows only the current wave, e.g. 3; otherwise it shows, e.g., 3/10.
        if(mxWav==0)
        {
            return cuWav.ToString();
        }
        else
        {
            return cuWav.ToString() + "/" + mxWav.ToString();
        }
    }
}
