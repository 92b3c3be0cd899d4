/*
 * Wave templates and game-wide reference data live here as Unity assets. LimitedTemplate is one
 * level: a list of waves, each with an enemy count and weighted enemy codes, plus the wave cap
 * that EnemySpawner hands to LevelManager. DataHolder is loaded from Resources and supplies enemy
 * prefabs indexed by enemy code, weapon and ammo assets, and ability curves. Both context-menu
 * methods treat each weight as a percentage of the wave's enemyAmount and log expected totals
 * without rolling any dice.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class LimitedTemplate : ScriptableObject
{
    public WaveData[] template;
    public int maxWave = 5;

    [ContextMenu("EnemyAmountLog")]
    public void EnemyAmountLog()
    {
        // Indexed by enemyCode, so only codes 0 to 7 can be tallied; a larger code throws.
        var amounts = new float[8];

        for (int waveIdx = 0; waveIdx < template.Length; waveIdx++)
        {
            for (int i = 0; i < template[waveIdx].SpawnDatas.Length; i++)
            {
                var possiblePair = template[waveIdx].SpawnDatas[i];

                //계수 적용
                float ratio = possiblePair.weight / 100f;
                // Example: weight 25 in a wave of 40 enemies adds 10 expected enemies; if a wave's
                // weights sum to 200 instead of 100, its counts double.
                var amount = ratio * template[waveIdx].enemyAmount;

                amounts[possiblePair.enemyCode] += amount;
            }
        }

        for (int i = 0; i < amounts.Length; i++)
            Debug.Log($"{i} : {amounts[i]}");
    }
}

public class DataHolder : ScriptableObject
{
    #region 세팅
    [Space]
    [Header("Settng")]
    public AudioMixer mainMixer;
    public int maxLanguageAmt;
    public int defaultLanguageIndex;

    /// <summary>
    /// One template per level, in order; CoinRewardLog prints index 0 as Level 01.
    /// </summary>
    public LimitedTemplate[] LimitedLevelSettings;
    #endregion

    #region 플레이어 데이터 커브
    [Space]
    [Header("Player Ability Curve")]
    public AnimationCurve APValueCurve;
    public AnimationCurve ASValueCurve;
    public AnimationCurve tongueStretchCurve;
    public AnimationCurve maxHpCurve;
    public AnimationCurve fruitHPCurve;
    public AnimationCurve fruitMPCurve;
    #endregion

    #region 무기 데이터
    [Space]
    [Header("Weapon")]
    public Weapon[] weaponRef;
    public Projectile[] ammoRef;
    #endregion

    #region 몬스터 데이터
    [Space]
    [Header("Enemy Ref")]
    public GameObject[] enemyRef;
    #endregion

    [ContextMenu("CoinRewardLog")]
    public void CoinRewardLog()
    {
        for (int levelIdx = 0; levelIdx < LimitedLevelSettings.Length; levelIdx++)
        {
            var limitTemplate = LimitedLevelSettings[levelIdx];
            var levelLog = "< Level " + (levelIdx + 1).ToString("00") + " >";
            string rateLog = string.Empty;
            // Each flag lets its quarter log only once, at the first wave whose position reaches
            // that quarter, together with the running total so far.
            bool isQ1 = false;
            bool isQ2 = false;
            bool isQ3 = false;
            bool isQ4 = false;
            float totalCoinSum = 0;

            for (int waveIdx = 0; waveIdx < limitTemplate.template.Length; waveIdx++)
            {
                var waveData = limitTemplate.template[waveIdx];
                float inWaveCoinSum = 0;

                foreach (var spawnPair in waveData.SpawnDatas)
                {
                    var ratio = spawnPair.weight / 100f;
                    var amt = waveData.enemyAmount * ratio;
                    var coin = enemyRef[spawnPair.enemyCode].GetComponent<Enemy>().coinReward;

                    // The expected count may be fractional: 40 enemies at weight 25 with a 3-coin
                    // reward give 30 coins.
                    inWaveCoinSum += amt * coin;
                }

                levelLog += "\n  wave " + (waveIdx + 1).ToString("00") + " --> " + inWaveCoinSum;

                totalCoinSum += inWaveCoinSum;
                //여기까지 하면 레벨로그에 현재 레벨 캐쉬 수급량 총합 표시

                if (waveIdx + 1 == limitTemplate.template.Length)
                {
                    if(isQ4 == false)
                        rateLog += "SUM Q4 (wave:" + (waveIdx + 1).ToString("00") + ") --> " + totalCoinSum;
                    isQ4 = true;
                }
                else if((waveIdx + 1) / ((float)limitTemplate.template.Length)  >= 0.75f)
                {
                    if (isQ3 == false)
                        rateLog += "SUM Q3 (wave:" + (waveIdx + 1).ToString("00") + ") --> " + totalCoinSum + "\n";
                        
                    isQ3 = true;
                }
                else if((waveIdx + 1) / ((float)limitTemplate.template.Length) >= 0.5f)
                {
                    if (isQ2 == false)
                        rateLog += "SUM Q2 (wave:" + (waveIdx + 1).ToString("00") + ") --> " + totalCoinSum + "\n";

                    isQ2 = true;
                }
                else if ((waveIdx + 1) / ((float)limitTemplate.template.Length)  >= 0.25f)
                {
                    if (isQ1 == false)
                        rateLog += "SUM Q1 (wave:" + (waveIdx + 1).ToString("00") + ") --> " + totalCoinSum + "\n";

                    isQ1 = true;
                }
            }

            Debug.Log(levelLog);
            Debug.Log(rateLog);
        }
    }
}
