/*
 * Builds one WeaponProduct card per weapon in the data holder at Awake and refreshes the cards
 * together on request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponDisplay : MonoBehaviour
{
    public Transform productsArea;
    public GameObject weaponProductRef;
    [Header("Runtime")]
    public List<WeaponProduct> products;
    public float productGap = 300;

    private void Awake()
    {
        Weapon[] weapons = GlobalManager.dHoder.weaponRef;
        
        for(int i = 0; i < weapons.Length; i ++)
        {
            GameObject obj = GameObject.Instantiate(weaponProductRef, productsArea);
            
            WeaponProduct wp = obj.GetComponent<WeaponProduct>();

            products.Add(wp);

            wp.UpdateState(weapons[i]);
        }
    }

    public void UpdateAll()
    {
        for(int i = 0; i < products.Count; i ++)
        {
            // Passing null keeps each card's assigned weapon and only re-reads ownership from
            // PlayerData.
            products[i].UpdateState(null);
        }
    }

    public void UpdateSelectState()
    {
        for(int i = 0; i < products.Count; i ++)
        {
            // Called after a selection so every card updates its button and tick, leaving the tick
            // only on the selected weapon.
            products[i].SetSelectButton();
        }
    }
}
