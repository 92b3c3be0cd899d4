/*
 * One weapon card in the shop. It shows the weapon, its owned and awakened state, the buy or
 * awaken price, and the select controls. UpdateState reads ownership from PlayerData and then
 * redraws each part. UnlockWeapon and SelectWeapon change PlayerData, save and call UpdateState
 * again, and a selection also asks the parent WeaponDisplay to refresh every card.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponProduct : MonoBehaviour
{
    [Header("Self")]
    public Image weaponImg;
    public Image currencyImg;
    public Button selectBtn, unlockBtn;
    public Text priceTxt;
    public GameObject fog, lockIcon, tick, key, arrow3, mark, tipField, tipBtn;
    public Color yellow, magenta, silver, dark;

    [Header("Reference")]
    public AudioClip btnSFX;
    public Sprite coinSprite, gemSprite;

    // State
    WeaponDisplay _weaponDisplay;
    Weapon _weapon; 
    bool _isOwn;
    bool _isAwake;
    bool _isTipInited;

    private void OnEnable() 
    {
        // Skips the enable that happens during Instantiate, before WeaponDisplay has assigned a
        // weapon.
        if(_weapon)
        {
            UpdateState();
        }
    }

    public void UpdateState(Weapon w = null)
    {
        // A null argument keeps the current weapon, so a weapon must have been passed in at least
        // once before.
        if(w)
        {
            _weapon = w;
            weaponImg.sprite = _weapon.mainSprite;
        }

        _weaponDisplay = GetComponentInParent<WeaponDisplay>();
        // _isOwn and _isAwake must be set before the Set* calls below, because they all read them.
        _isOwn = GlobalManager.pData.ownWeapons.Contains(_weapon.weaponName);
        _isAwake = GlobalManager.pData.ownAwakeWeapons.Contains(_weapon.weaponName);

        SetWeaponShow();

        SetSelectButton();

        SetUnlockButton();

        SetPriceMark();

        SetTip();
    }

    public void UnlockWeapon()
    {
        PlayerData pd = GlobalManager.pData;

        // The price comes from the text SetPriceMark wrote, and the currency from the sprite it
        // chose.
        int price = int.Parse(priceTxt.text);

        if(currencyImg.sprite == coinSprite && pd.coinAmt >= price)
        {
            pd.coinAmt -= price;
        }
        else if(currencyImg.sprite == gemSprite && pd.gemAmt >= price)
        {
            pd.gemAmt -= price;
        }
        else
        {
            // With insufficient funds, nothing is deducted, saved or redrawn.
            return;
        }

        // A first purchase adds the weapon to ownWeapons; once it is owned, the same purchase
        // awakens it instead.
        if(!pd.ownWeapons.Contains(_weapon.weaponName))
        {
            pd.ownWeapons.Add(_weapon.weaponName);
        }
        else if(!pd.ownAwakeWeapons.Contains(_weapon.weaponName))
        {
            pd.ownAwakeWeapons.Add(_weapon.weaponName);
        }

        GlobalManager.instance.SLM.Save();
        GlobalManager.instance.SFXSource.PlayOneShot(btnSFX);

        UpdateState();
    }

    public void SelectWeapon()
    {
        // An unowned weapon cannot become selected, though the card still refreshes and saves.
        if(_isOwn)
        {
            GlobalManager.pData.SelectedWeponName = _weapon.weaponName;
        }

        UpdateState();

        GlobalManager.instance.SLM.Save();
        GlobalManager.instance.SFXSource.PlayOneShot(btnSFX);

        _weaponDisplay.UpdateSelectState();
    }

    public void SetSelectButton()
    {
        if(!_isOwn)
        {
            lockIcon.SetActive(true);
            selectBtn.image.color = dark;
            selectBtn.interactable = false;
        }
        else if(!_isAwake)
        {
            lockIcon.SetActive(false);
            selectBtn.image.color = yellow;
            selectBtn.interactable = true;
        }
        else if(_isAwake)
        {
            lockIcon.SetActive(false);
            selectBtn.image.color = magenta;
            selectBtn.interactable = true;
        }

        if(_isOwn)
        {
            tick.SetActive(GlobalManager.pData.SelectedWeponName == _weapon.weaponName);
        }
    }

    private void SetWeaponShow()
    {
        if(!_isOwn)
        {
            weaponImg.color = Color.black;
            fog.SetActive(true);
        }
        else
        {
            weaponImg.color = Color.white;
            fog.SetActive(false);
        }
    }

    private void SetUnlockButton()
    {
        // Hidden when nothing is left to buy: the weapon is owned and either already awakened or
        // not awakenable.
        if(_isOwn && (_isAwake || !_weapon.isCanAwake))
        {
            unlockBtn.gameObject.SetActive(false);
        }
        else
        {
            unlockBtn.gameObject.SetActive(true);

            if(!_isOwn)
            {
                key.SetActive(true);
                arrow3.SetActive(false);
            }
            else if(_weapon.isCanAwake && !_isAwake)
            {
                key.SetActive(false);
                arrow3.SetActive(true);
            }
        }
    }

    private void SetPriceMark()
    {
        // prices holds coin buy, gem buy, coin awaken and gem awaken at indices 0 to 3, and a
        // negative coin price switches to the gem one, so odd indices mean gems; e.g. {-1, 30,
        // 500, -1} on an unowned weapon gives index 1 and 30 gems.
        int priceIdx = 0;

        if(!_isOwn)
        {
            priceIdx = _weapon.prices[0] >= 0 ? 0 : 1;
            mark.SetActive(true);
        }
        else if(_weapon.isCanAwake && !_isAwake)
        {
            priceIdx = _weapon.prices[2] >= 0 ? 2 : 3;
            mark.SetActive(true);
        }
        else
        {
            mark.SetActive(false);
        }

        // When the mark is hidden, the previous price text and sprite are left unchanged.
        if(mark.activeSelf)
        {
            currencyImg.sprite = priceIdx%2==1 ? gemSprite : coinSprite;
            priceTxt.color = priceIdx%2==1 ? yellow : silver;
            priceTxt.text = _weapon.prices[priceIdx].ToString();
        }
    }

    private void SetTip()
    {
        tipBtn.SetActive(_isAwake);

        // Tip images are built once per card, and _isTipInited stops repeated UpdateState calls
        // from adding duplicates.
        if(_isAwake && !_isTipInited)
        {
            for(int i = 0; i < _weapon.commendTips.Length; i ++)
            {
                Image tipImage = new GameObject("sample").AddComponent<Image>();
                tipImage.sprite = _weapon.commendTips[i];
                tipImage.color = yellow;
                tipImage.preserveAspect = true;
                tipImage.transform.SetParent(tipField.transform);
            }

            _isTipInited = true;
        }
    }
}
