/*
 * Plays the end-of-level result screen and commits the level's rewards. Start credits coins,
 * credits crystals as gems only on a win, raises the highest cleared level on a win, counts the
 * game and saves, then starts MainStep. MainStep fades in the background and title, then hands off
 * to WinAnim or LoseAnim, which count the totals up through the Start* helpers, fire VFX and SFX,
 * and finally invoke OnAnimDone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResultDisplay : MonoBehaviour
{
    [Header("Asign")]
    public Transform crystalTrans;
    public Transform coinTrans;
    public Transform coinAreaTrans;
    public Text titleText, coinNumberText, crystalNumberText;
    public Image BG;
    public GameObject SoftFlareVFX, dotSpradVFX, coinBlingVFX, crystalBlingVFX, crystalBreakVFX, crystalNumBreakVFX;
    public AudioClip coinGainSFX, crystalGainSFX, crystalBreakSFX;

    [Header("Win")]
    public string winTitle = "Complete";
    public Color winColor;
    public AudioClip winSFX;

    [Header("Lose")]
    public string loseTitle = "Fail";
    public Color loseColor;
    public AudioClip loseSFX;


    [Space]
    public UnityEvent OnAnimDone;

    private LevelManager _lM;
    private int _coinAmount, _crystalAmount;
    /// <summary>
    /// _isLockResult makes the first SetGameResult call final, so any later call is ignored.
    /// </summary>
    private bool _isWin, _isLockResult;

    // wait
    WaitForSeconds wP1 = new WaitForSeconds(0.1f), wP3 = new WaitForSeconds(0.3f), wP5 = new WaitForSeconds(0.5f), w1 = new WaitForSeconds(1);

    private void Start()
    {
        _lM = LevelManager.Instance;
        _coinAmount = _lM.coinCount;
        _crystalAmount = _lM.dustCrystalCount;

        StartCoroutine(MainStep());
        
        GlobalManager.pData.coinAmt += _lM.coinCount;
        // _isWin is read here straight away, so SetGameResult must run before this Start for the
        // crystals and the level unlock to count; MainStep reads it only after its two-second
        // wait.
        GlobalManager.pData.gemAmt += _isWin ? _lM.dustCrystalCount : 0;

        // level unlock
        string s = GlobalManager.instance.currentLevel;
        // Takes the last two characters as the level number, e.g. a name ending in 07 gives 7; a
        // shorter name or a non-numeric ending throws.
        int currentNum = int.Parse(s.Substring(s.Length - 2));
        int heighestNum = GlobalManager.pData.highestLimitedLevel;

        // Keeps the larger of the two numbers, so replaying an earlier level never lowers the
        // record.
        if(_isWin) GlobalManager.pData.highestLimitedLevel = currentNum > heighestNum ? currentNum : heighestNum;

        // count games times
        int gamesTimes = PlayerPrefs.GetInt("GameTimes", 0);
        gamesTimes++;
        PlayerPrefs.SetInt("GameTimes", gamesTimes);
        PlayerPrefs.Save();

        GlobalManager.instance.SLM.Save();
    }

    public void SetGameResult(bool isWin)
    {
        if(!_isLockResult)
        {
            _isWin = isWin;
            _isLockResult = true;
        }
    }

    #region Process
    private IEnumerator MainStep()
    {
        yield return w1;
        yield return w1;
        // BG fade in
        StartFadeIn(BG);
        // This wait ends because FadeIn finishes by setting alpha to exactly 1.
        yield return new WaitUntil(() => BG.color.a == 1);
        // show title
        titleText.gameObject.SetActive(true);
        titleText.text = _isWin ? winTitle : loseTitle;
        titleText.color = _isWin ? winColor : loseColor;
        yield return wP3;
        TitleFX();
        yield return wP5;
        StartCoroutine(_isWin? WinAnim() : LoseAnim());
    }

    private IEnumerator WinAnim()
    {
        SoftFlareVFX.SetActive(true);
        coinTrans.gameObject.SetActive(true);
        yield return wP5;
        StartNumberIncrease(coinNumberText, _coinAmount);
        GlobalManager.instance.SFXSource.PlayOneShot(coinGainSFX);
        coinBlingVFX.SetActive(true);
        crystalTrans.gameObject.SetActive(true);
        yield return wP5;
        StartNumberIncrease(crystalNumberText, _crystalAmount);
        crystalBlingVFX.SetActive(true);
        GlobalManager.instance.SFXSource.PlayOneShot(crystalGainSFX);
        yield return w1;
        yield return w1;

        OnAnimDone.Invoke();
    }

    private IEnumerator LoseAnim()
    {
        coinTrans.gameObject.SetActive(true);
        yield return wP5;
        StartNumberIncrease(coinNumberText, _coinAmount, 1.5f);
        GlobalManager.instance.SFXSource.PlayOneShot(coinGainSFX);
        crystalTrans.gameObject.SetActive(true);
        yield return wP5;
        StartNumberIncrease(crystalNumberText, _crystalAmount, 1.5f);
        yield return wP3;
        // The break starts 0.3 s into the 1.5 s crystal count, and BreakProcess hides the number
        // about 0.1 s later, so the count never shows its full total.
        GlobalManager.instance.SFXSource.PlayOneShot(crystalBreakSFX);
        StartBreakFX();
        yield return w1;
        yield return w1;
        
        OnAnimDone.Invoke();
    }
    #endregion

    #region Start
    // fade
    private void StartFadeIn(Image img)
    {
        StartCoroutine(FadeIn(img));
    }

    // number increase
    private void StartNumberIncrease(Text text, int targetNumber, float duration = 2)
    {
        StartCoroutine(NumberIncrease(text, targetNumber, duration));
    }

    // break
    private void StartBreakFX()
    {
        StartCoroutine(BreakProcess());
    }

    // title fx
    private void TitleFX()
    {
        // Spawns a particle burst at the title, tinted with the result color and scaled to the
        // number of characters in the title.
        ParticleSystem dotSpradPS = GameObject.Instantiate(dotSpradVFX, titleText.transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        var main = dotSpradPS.main;
        main.startColor = _isWin ? winColor : loseColor;
        PSAdjustOverNum(dotSpradPS, titleText.text.Length, 0.3f);

        GlobalManager.instance.SFXSource.PlayOneShot(_isWin? winSFX : loseSFX);
    }
    #endregion

    #region Coroutine
    // break process
    private IEnumerator BreakProcess(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        CrystalBreak();
        yield return wP1;
        StartCoroutine(CoinAreaShiftDown());
        // The digit count of the crystal total sizes the burst, e.g. 150 gives 3.
        CrystalNumBreak(_crystalAmount.ToString().Length);
    }

    // fade
    private IEnumerator FadeIn(Image img, float duration = 1)
    {
        Color c = img.color;
        c.a = 0;
        img.color = c;
        // Alpha follows elapsed/duration each frame, e.g. 0.25 s frames with duration 1 give 0,
        // 0.25, 0.5 and 0.75, and the line after the loop sets it to exactly 1.
        for (float f = 0; f < duration; f += Time.deltaTime)
        {
            float p = f / duration;
            c.a = p;
            img.color = c;
            yield return 0;
        }
        img.color = new Color(c.r, c.g, c.b, 1);
    }

    // text number increase
    private IEnumerator NumberIncrease(Text txt, int targetNum, float duration = 2)
    {
        for (float f = 0; f < duration; f += Time.deltaTime)
        {
            float p = f / duration;
            // Shows the proportional value rounded, e.g. a target of 150 at 1 s of 2 shows 75; the
            // line after the loop writes the exact total.
            txt.text = (targetNum * p).ToString("0");
            yield return 0;
        }
        txt.text = targetNum.ToString();
    }

    // coin trans shift down
    private IEnumerator CoinAreaShiftDown()
    {
        // Each frame closes 5% of the remaining distance, so y goes 100, 95, 90.25 and so on,
        // taking about 104 frames to reach 0.5 before the snap to zero; only y is tested, but x
        // and z are moved and snapped too.
        while(Mathf.Abs(coinAreaTrans.localPosition.y)>0.5f)
        {
            coinAreaTrans.localPosition = Vector3.Lerp(coinAreaTrans.localPosition, Vector3.zero, 0.05f);
            yield return 0;
        }

        coinAreaTrans.localPosition = Vector3.zero;
    }
    #endregion

    #region Anonymous
    private void CrystalBreak()
    {
        GameObject.Instantiate(crystalBreakVFX, crystalTrans.position, Quaternion.identity);
        crystalTrans.gameObject.SetActive(false);
    }

    private void CrystalNumBreak(int digit)
    {
        ParticleSystem ps = GameObject.Instantiate(crystalNumBreakVFX, crystalNumberText.transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        PSAdjustOverNum(ps, digit, 0.2f);

        crystalNumberText.gameObject.SetActive(false);
    }

    private void PSAdjustOverNum(ParticleSystem ps, int num, float lengthUnit)
    {
        var em = ps.emission;
        var sp = ps.shape;
        // Replaces burst 0 with num*2 particles at time 0 and sets the radius to num*lengthUnit,
        // e.g. the 8-letter default win title with 0.3 gives 16 particles and a radius of 2.4.
        em.SetBurst(0, new ParticleSystem.Burst(0, num*2));
        sp.radius = num*lengthUnit;
    }
    #endregion
}
