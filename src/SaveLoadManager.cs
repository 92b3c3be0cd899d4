/*
 * Moves player data between the PlayerData asset, PlayerPrefs JSON and the cloud. Save and Load go
 * through GlobalManager's GPGS manager. The Local methods use the "PlayerData" PlayerPrefs key and
 * fall back to the DefaultPlayerData asset. The three-argument JsonToPlayerData chooses between a
 * local and a cloud JSON copy and overwrites the target asset with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadManager : MonoBehaviour
{
    public bool loadOnAwake;

    DataHolder _holder;
    public static PlayerData DefaultPD;
    PlayerData _currentPD;

    void Awake()
    {
        _holder = (DataHolder)Resources.Load("dataHolder", typeof(DataHolder));
        DefaultPD = (PlayerData)Resources.Load("DefaultPlayerData", typeof(PlayerData));
        _currentPD = (PlayerData)Resources.Load("PlayerData", typeof(PlayerData));

        if (loadOnAwake)
            Load();
    }

    public void ResetLocal()
    {
        // Copies every default field into the current asset through a JSON round trip, then clears
        // all PlayerPrefs keys, not only the save.
        JsonToPlayerData(JsonUtility.ToJson(DefaultPD), _currentPD);
        PlayerPrefs.DeleteAll();
    }

    public void Save()
    {
        Debug.Log("Save");
        GlobalManager.gpgs.SaveData();
    }

    public void SaveLocal(long timeTicks = 0)
    {
        PlayerPrefs.SetString("PlayerData", JsonUtility.ToJson(GlobalManager.pData));
        PlayerPrefs.Save();
    }


    public void Load()
    {
        Debug.Log("Load");
        GlobalManager.gpgs.LoadData();
    }

    public void LoadLocal()
    {
        // If no save is stored under the key, the default data's JSON is used instead.
        JsonToPlayerData(PlayerPrefs.GetString("PlayerData", JsonUtility.ToJson(DefaultPD)), _currentPD);
    }

    public static void JsonToPlayerData(string localJson, PlayerData pd)
    {
        GlobalManager.instance.NoticeMessage("Load local Data.");

        // FromJsonOverwrite replaces only the fields present in the JSON; all other fields keep
        // their values.
        JsonUtility.FromJsonOverwrite(localJson, pd);
    }

    public static void JsonToPlayerData(string localJson, string cloudJson, PlayerData pd, bool useLastTimeOvererite = true, bool isCloudOverride = true, GameObject startGameBtn = null)
    {
        PlayerData localData = new PlayerData();
        PlayerData cloudData = new PlayerData();

        JsonUtility.FromJsonOverwrite(localJson, localData);
        JsonUtility.FromJsonOverwrite(cloudJson, cloudData);

        if (useLastTimeOvererite)
        {
            var localTime = localData.playedTime;
            var cloudTime = cloudData.playedTime;

            // Ties go to the cloud copy: local 120.5 s against cloud 100 s picks local, while
            // equal times pick cloud.
            if (cloudTime >= localTime)
            {
                GlobalManager.instance.NoticeMessage("Load cloud data.");
                JsonUtility.FromJsonOverwrite(cloudJson, pd);
            }
            else
            {
                GlobalManager.instance.NoticeMessage("Load local Data.");
                JsonUtility.FromJsonOverwrite(localJson, pd);
            }
        }
        else
        {
            if (isCloudOverride)
            {
                JsonUtility.FromJsonOverwrite(cloudJson, pd);
                GlobalManager.instance.NoticeMessage("Load cloud data.");
            }
            else
            {
                JsonUtility.FromJsonOverwrite(localJson, pd);
                GlobalManager.instance.NoticeMessage("Load local Data.");
            }
        }

        // The button is shown whichever copy was chosen.
        if (startGameBtn != null)
            startGameBtn.SetActive(true);
    }


}
