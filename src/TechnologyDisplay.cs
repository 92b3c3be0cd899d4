/*
 * Shop screen for five upgrade tracks, each with a level in PlayerData and its own cost array.
 * Each buy method checks the track's level against its array and the coin balance, deducts the
 * cost, raises the level and saves. Every buy then calls UpdateUI, which redraws all tracks
 * through LvUIUpdate and saves again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechnologyDisplay : MonoBehaviour
{
    [Space]
    [Header("AttackPoint")]
    public GameObject attackPointLG;
    public GameObject attackPointCoinImg;
    public Text attackPointCostDisplay;
    [Space]
    [Header("AttackSpeed")]
    public GameObject attackSpeedLG;
    public GameObject attackSpeedCoinImg;
    public Text attackSpeedCostDisplay;
    [Space]
    [Header("TongueSpeed")]
    public GameObject tongueSpeedLG;
    public GameObject tongueSpeedCoinImg;
    public Text tongueSpeedCostDisplay;
    [Space]
    [Header("MaxHp")]
    public GameObject maxHpLG;
    public GameObject maxHpCoinImg;
    public Text maxHpCostDisplay;
    [Space]
    [Header("Fruit")]
    public GameObject fruitLG;
    public GameObject fruitCoinImg;
    public Text fruitCostDisplay;
    [Space]
    public Color darkColor;
    public Color brightColor, coinColor;
    [Space]
    public Sprite btnOffSprite, btnOnSprite;

    /// <summary>
    /// Index n holds the price of going from level n to n+1, so a track is maxed once its level
    /// equals the array length, which is 10 unless changed in the inspector.
    /// </summary>
    public int[] attackPointCosts = new int[10],
                    attackSpeedCosts = new int[10],
                    tongueSpeedCosts = new int[10],
                    maxHpCosts = new int[10],
                    fruitCosts = new int[10];
    
    DataHolder holder = null;
    PlayerData pData = null;

    /// <summary>
    /// PlayerData is cached on the first enable and reused after that; every enable also redraws
    /// and saves.
    /// </summary>
    void OnEnable() 
    {
        if(holder == null)
        {
            holder = GlobalManager.dHoder;
        }

        if(pData == null)
        {
            pData = GlobalManager.pData;
        }

        UpdateUI();
    }

    #region Buy
    public void AttackPointUpgrade()
    {
        int currentPower = pData.atkPowerLevel;

        // The length check comes first so a maxed track never indexes past the array; e.g. level 3
        // with a cost of 200 and 250 coins leaves 50 coins and level 4, while 150 coins changes
        // nothing.
        if(currentPower < attackPointCosts.Length && pData.coinAmt >= attackPointCosts[currentPower])
        {
            pData.coinAmt -= attackPointCosts[currentPower];
            pData.atkPowerLevel ++;

            GlobalManager.instance.SLM.Save();
        }
        
        // Runs even when the purchase fails, so the display always matches current data.
        UpdateUI();
    }

    /// <summary>
    /// Same check, deduct and save sequence as AttackPointUpgrade, applied to atkSpeedLevel and its
    /// costs.
    /// </summary>
    public void AttackSpeedUpgrade()
    {
        int currentSpeed = pData.atkSpeedLevel;

        if(currentSpeed < attackSpeedCosts.Length && pData.coinAmt >= attackSpeedCosts[currentSpeed])
        {
            pData.coinAmt -= attackSpeedCosts[currentSpeed];
            pData.atkSpeedLevel ++;

            GlobalManager.instance.SLM.Save();
        }
        
        UpdateUI();
    }

    public void TongueSpeedUpgrade()
    {
        int currentTongue = pData.tongueLevel;

        if(currentTongue < tongueSpeedCosts.Length && pData.coinAmt >= tongueSpeedCosts[currentTongue])
        {
            pData.coinAmt -= tongueSpeedCosts[currentTongue];
            pData.tongueLevel ++;

            GlobalManager.instance.SLM.Save();
        }
        
        UpdateUI();
    }

    public void MaxHpUpgrade()
    {
        int currentMax = pData.maxHpLevel;

        if(currentMax < maxHpCosts.Length && pData.coinAmt >= maxHpCosts[currentMax])
        {
            pData.coinAmt -= maxHpCosts[currentMax];
            pData.maxHpLevel ++;

            GlobalManager.instance.SLM.Save();
        }
        
        UpdateUI();
    }

    public void FruitUpgrade()
    {
        int currentFruit = pData.fruitLevel;

        if(currentFruit < fruitCosts.Length && pData.coinAmt >= fruitCosts[currentFruit])
        {
            pData.coinAmt -= fruitCosts[currentFruit];
            pData.fruitLevel ++;

            GlobalManager.instance.SLM.Save();
        }
        
        UpdateUI();
    }
    #endregion

    #region UpdateUI
    public void UpdateUI()
    {
        LvUIUpdate();
        
        // Saves on every redraw, including each OnEnable, not only after purchases.
        GlobalManager.instance.SLM.Save();
    }
    
    private void LvUIUpdate()
    {
        // Below max, shows the next cost in coinColor with the coin icon; at max, shows Max in
        // brightColor and hides the icon.
        attackPointCostDisplay.text = pData.atkPowerLevel < attackPointCosts.Length ? attackPointCosts[pData.atkPowerLevel].ToString() : "Max";
        attackPointCostDisplay.color = pData.atkPowerLevel < attackPointCosts.Length ? coinColor : brightColor;
        attackPointCoinImg.SetActive(pData.atkPowerLevel < attackPointCosts.Length);
        // Lights child i when i < level, e.g. level 4 of 10 lights children 0 to 3; the LG object
        // needs at least as many Image children as the cost array has entries.
        for(int i = 0; i < attackPointCosts.Length; i ++)
        {
            attackPointLG.transform.GetChild(i).GetComponent<Image>().color = (i < pData.atkPowerLevel) ? brightColor : darkColor;
        }

        // Attack speed track, drawn the same way as attack point.
        attackSpeedCostDisplay.text = pData.atkSpeedLevel < attackSpeedCosts.Length ? attackSpeedCosts[pData.atkSpeedLevel].ToString() : "Max";
        attackSpeedCostDisplay.color = pData.atkSpeedLevel < attackSpeedCosts.Length ? coinColor : brightColor;
        attackSpeedCoinImg.SetActive(pData.atkSpeedLevel < attackSpeedCosts.Length);
        for(int i = 0; i < attackSpeedCosts.Length; i ++)
        {
            attackSpeedLG.transform.GetChild(i).GetComponent<Image>().color = (i < pData.atkSpeedLevel) ? brightColor : darkColor;
        }

        // Tongue speed track, drawn the same way.
        tongueSpeedCostDisplay.text = pData.tongueLevel < tongueSpeedCosts.Length ? tongueSpeedCosts[pData.tongueLevel].ToString() : "Max";
        tongueSpeedCostDisplay.color = pData.tongueLevel < tongueSpeedCosts.Length ? coinColor : brightColor;
        tongueSpeedCoinImg.SetActive(pData.tongueLevel < tongueSpeedCosts.Length);
        for(int i = 0; i < tongueSpeedCosts.Length; i ++)
        {
            tongueSpeedLG.transform.GetChild(i).GetComponent<Image>().color = (i < pData.tongueLevel) ? brightColor : darkColor;
        }
        
        // Max HP track, drawn the same way.
        maxHpCostDisplay.text = pData.maxHpLevel < maxHpCosts.Length ? maxHpCosts[pData.maxHpLevel].ToString() : "Max";
        maxHpCostDisplay.color = pData.maxHpLevel < maxHpCosts.Length ? coinColor : brightColor;
        maxHpCoinImg.SetActive(pData.maxHpLevel < maxHpCosts.Length);
        for(int i = 0; i < maxHpCosts.Length; i ++)
        {
            maxHpLG.transform.GetChild(i).GetComponent<Image>().color = (i < pData.maxHpLevel) ? brightColor : darkColor;
        }
        
        // Fruit track, drawn the same way.
        fruitCostDisplay.text = pData.fruitLevel < fruitCosts.Length ? fruitCosts[pData.fruitLevel].ToString() : "Max";
        fruitCostDisplay.color = pData.fruitLevel < fruitCosts.Length ? coinColor : brightColor;
        fruitCoinImg.SetActive(pData.fruitLevel < fruitCosts.Length);
        for(int i = 0; i < fruitCosts.Length; i ++)
        {
            fruitLG.transform.GetChild(i).GetComponent<Image>().color = (i < pData.fruitLevel) ? brightColor : darkColor;
        }
    }
    #endregion
}
