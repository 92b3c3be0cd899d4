/*
 * A single persistent manager survives scene loads and hosts shared services: static access to the
 * player data and DataHolder assets, weapon and ammo name/index lookups, UI fades, notices and
 * scene switching. The first instance to wake keeps itself and subscribes to sceneLoaded, and
 * later ones destroy themselves. Scene changes come in pairs: SwitchScene fades the audio out and
 * the curtain to opaque before loading, then OnSceneLoaded fades the curtain back to transparent
 * and the audio in. FixedUpdate keeps adding played time to the shared PlayerData asset, which
 * SaveLoadManager compares when choosing a save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GlobalManager : MonoBehaviour
{
    public static GlobalManager instance;

    [Header("Self Asign")]
    public Text messageTxt;
    public Image messagePanel, curtain;

    [Header("Master Reference")]
    public GameObject TextPopVFX;
    public GameObject coinPopVFX;
    public AudioClip coinPopSFX;

    public GameObject crystalPopVFX;
    public AudioClip crystalPopSFX;

    public AudioClip collisionAttackSFX;

    public SaveLoadManager SLM;
    public static PlayerData pData;
    public static DataHolder dHoder;
    public static GPGSManager gpgs;

    public static Dictionary<int, string> weaponIdxToName = new Dictionary<int, string>();
    public static Dictionary<string, int> weaponNameToIdx = new Dictionary<string, int>();
    public static Dictionary<int, string> ammoIdxToName = new Dictionary<int, string>();
    public static Dictionary<string, int> ammoNameToIdx = new Dictionary<string, int>();
    /// <summary>
    /// Static like the dictionaries, so a later instance that becomes the singleton skips
    /// rebuilding them; adding the same keys again would throw.
    /// </summary>
    static bool isDictInited;

    [Space]
    public AudioSource SFXSource;

    public SoundAdjuster soundAdjuster;


    public string currentLevel = "Default";

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            // A duplicate goes before it registers or replaces anything the first one holds.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);


        SceneManager.sceneLoaded += OnSceneLoaded;


        pData = (PlayerData)Resources.Load("PlayerData", typeof(PlayerData));
        dHoder = (DataHolder)Resources.Load("dataHolder", typeof(DataHolder));
        gpgs = GetComponentInChildren<GPGSManager>();

        if (!isDictInited)
            DictionaryInit();
    }

    /// <summary>
    /// Maps each weapon and ammo asset's array index to its name and back. Names must be unique,
    /// since Dictionary.Add throws on a repeated key.
    /// </summary>
    void DictionaryInit()
    {
        var weaponRef = dHoder.weaponRef;
        for (int i = 0; i < weaponRef.Length; i++)
        {
            weaponIdxToName.Add(i, weaponRef[i].weaponName);
            weaponNameToIdx.Add(weaponRef[i].weaponName, i);
        }

        var ammoRef = dHoder.ammoRef;
        for (int i = 0; i < ammoRef.Length; i++)
        {
            ammoIdxToName.Add(i, ammoRef[i].ammoName);
            ammoNameToIdx.Add(ammoRef[i].ammoName, i);
        }

        isDictInited = true;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {

        instance.FadeIn(curtain, 0.8f, 0f, true);
        soundAdjuster.FadeInMaster();
    }

    void FixedUpdate()
    {
        // Adds play time in seconds at the physics rate; 50 steps of 0.02 s add 1.
        pData.playedTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// Shows the panel and the text at full alpha, then fades both to transparent, with the text
    /// finishing first (1.6 s against 2 s).
    /// </summary>
    public Graphic NoticeMessage(string contents)
    {
        messageTxt.text = contents;
        FadeIn(messagePanel, 2f, 0, false);
        FadeIn(messageTxt, 1.6f, 0, false);
        return messageTxt;
    }

    public void SwitchScene(string sceneName)
    {
        StartCoroutine(SwitchSceneProcess(sceneName));
    }

    IEnumerator SwitchSceneProcess(string sceneName)
    {
        soundAdjuster.FadeOutMaster();
        yield return FadeProcess(curtain, 0.8f, 0f, +1, true);
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// FadeIn lowers alpha from 1 to 0, revealing what is behind the graphic; FadeOut raises it
    /// from 0 to 1.
    /// </summary>
    public void FadeIn(Graphic target, float duration, float delay, bool isRaycastBlock)
    {
        StartCoroutine(FadeProcess(target, duration, delay, -1, isRaycastBlock));
    }

    public void FadeOut(Graphic target, float duration, float delay, bool isRaycastBlock)
    {
        StartCoroutine(FadeProcess(target, duration, delay, +1, isRaycastBlock));
    }

    /// <summary>
    /// Alpha moves by deltaTime/duration each frame and ends exactly at 1 or 0. At 60 fps, 0.8 s
    /// takes about 48 frames.
    /// raycastTarget always ends false, even when isRaycastBlock was false.
    /// </summary>
    IEnumerator FadeProcess(Graphic graphic, float duration = .8f, float delay = 0f, int dir = +1, bool isRaycastBlock = true)
    {
        if (isRaycastBlock)
        {
            graphic.raycastTarget = true;
        }

        Color c = graphic.color;
        c.a = dir == 1 ? 0f : 1;

        yield return new WaitForSeconds(delay);

        for (float f = 0f; f < 1; f += Time.deltaTime / duration)
        {
            c.a = dir == 1 ? f : 1 - f;
            if (graphic != null)
            {
                graphic.color = c;
            }
            yield return 0;
        }

        c.a = dir == 1 ? 1 : 0;
        if (graphic != null)
        {
            graphic.color = c;
        }
        graphic.raycastTarget = false;
    }
}
