/*
 * Holds currencies, owned ammo patterns and weapons by name, the highest limited level, audio
 * levels, selections and ability levels as one asset that the save code converts to and from JSON.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : ScriptableObject
{
    public int coinAmt;
    public int gemAmt;

    [Header("Own State")]
    public List<string> ownAmmoPatterns;
    public List<string> ownWeapons;
    public List<string> ownAwakeWeapons;

    [Header("Level State")]
    public int highestLimitedLevel;

    public double playedTime;

    public float bgmLevel = 0.8f;
    public float sfxLevel = 0.8f;

    public string SelectedWeponName = "Broom";
    public string SelectedAmmoPatternName = "Dust";

    [Header("Ablity State")]
    public int atkPowerLevel = 1;
    public int atkSpeedLevel = 1;
    public int tongueLevel = 1;
    public int maxHpLevel = 1;
    public int fruitLevel = 1;
}
