/*
 * Connects the game to Google Play Games for sign-in and cloud saves of a single "PlayerData"
 * slot. When the player is not signed in, or a cloud request fails, it falls back to local saving
 * and loading through GlobalManager.instance.SLM. Start activates the platform, then either loads
 * the save at once or signs in, and the sign-in callback does the load. LoadData and SaveData both
 * open the same slot and share OnSavedGameOpened; the _isSaving flag is set just before each open
 * and read when its callback runs. Loads go through LoadGame, which stores two override flags that
 * OnSavedGameDataRead passes to SaveLoadManager.JsonToPlayerData with the local and cloud JSON.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;
using UnityEngine.SocialPlatforms;

public class GPGSManager : MonoBehaviour
{
    public GameObject startGameCanves;
    /// <summary>
    /// Set true in Start and cleared as soon as Authenticate answers, whether sign-in succeeded or
    /// not.
    /// </summary>
    private bool _waitingForAuth = false;
    /// <summary>
    /// Tells the shared OnSavedGameOpened callback whether the open was for a write (true) or a
    /// read (false).
    /// </summary>
    private bool _isSaving;
    private bool _isCloudDataLoaded;
    /// <summary>
    /// Set by LoadGame; automatic loads set both flags true, while a save picked in the selection
    /// UI sets this one false.
    /// </summary>
    private bool _useLastTimeOverride;
    private bool _isCloudOverride;

    private void Start()
    {
        GPGSInitial();
        _waitingForAuth = true;
        GlobalManager.instance.NoticeMessage("Loging...");
        // LogIn does nothing when already signed in, so the save is loaded here instead.
        if (IsLogIn())
            LoadData();
        else
            LogIn();
    }

    public void GPGSInitial()
    {
        // Activate the Google Play Games platform
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        // enables saving game progress.
        .EnableSavedGames()
        .Build();
        // InitializeInstance runs before Activate so the activated platform uses this
        // configuration with saved games enabled.
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.Activate();
    }

    public void LogIn(Action<bool> callBack = null)
    {
        // When the player is already signed in, nothing runs, and callBack is never invoked.
        if (IsLogIn() == false)
        {
            // The callback runs on failure too, and LoadData then takes the local branch, so a
            // failed sign-in still loads local data and shows the start canvas.
            Social.localUser.Authenticate((bool success) =>
            {
                _waitingForAuth = false;
                if (callBack != null)
                    callBack(success);
                if (success)
                {
                    GlobalManager.instance.NoticeMessage("Welcome " + Social.localUser.userName);
                }
                else
                {
                    GlobalManager.instance.NoticeMessage("Log in failed.");
                }
                LoadData();
            });
        }
    }

    public void LogOut()
    {
        if (IsLogIn())
        {
            // The cast relies on Social.Active being the platform installed by
            // PlayGamesPlatform.Activate.
            GlobalManager.instance.NoticeMessage("Sign Out");
            ((PlayGamesPlatform)Social.Active).SignOut();
        }
    }

    public bool IsLogIn()
    {
        return Social.localUser.authenticated;
    }

    public void ShowSelectSavedGameUI()
    {
        // Shows up to 5 saves, offers no new slot, and lets the player delete saves.
        uint maxNumToDisplay = 5;
        bool allowCreateNew = false;
        bool allowDelete = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Select saved game",
                                maxNumToDisplay,
                                allowCreateNew,
                                allowDelete,
                                OnSavedGameSelected);
    }

    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
            // Unlike the automatic load, which uses both defaults of true, this load passes
            // useLastTimeOverride as false.
            LoadGame(game, false, true);
        }
        else
        {
            GlobalManager.instance.NoticeMessage("Cancel or error.");
        }
    }

    public void LoadData()
    {
        // Opening prefers the cached copy, and when versions conflict, the one with the longest
        // playtime is kept.
        if (Social.localUser.authenticated)
        {
            _isSaving = false;
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("PlayerData",
                            DataSource.ReadCacheOrNetwork,
                            ConflictResolutionStrategy.UseLongestPlaytime,
                             OnSavedGameOpened);
        }
        else
        {
            GlobalManager.instance.SLM.LoadLocal();
            if (startGameCanves != null)
            {
                startGameCanves.SetActive(true);
            }
        }
    }

    public void SaveData()
    {
        if (Social.localUser.authenticated)
        {
            _isSaving = true;
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("PlayerData",
                            DataSource.ReadCacheOrNetwork,
                            ConflictResolutionStrategy.UseLongestPlaytime,
                            OnSavedGameOpened);
        }
        else
        {
            GlobalManager.instance.SLM.SaveLocal();
        }
    }

    public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            if (!_isSaving)
            {
                LoadGame(game);
            }
            else
            {
                SaveGame(game);
                // CommitUpdate is asynchronous, so this local save runs without waiting for the
                // cloud write result.
                GlobalManager.instance.SLM.SaveLocal();
            }
        }
        else
        {
            // handle error
            if (!_isSaving)
            {
                // A failed open during a load falls back exactly as in the signed-out case.
                GlobalManager.instance.SLM.LoadLocal();
                if (startGameCanves != null)
                {
                    startGameCanves.SetActive(true);
                }
            }
            else
            {
                GlobalManager.instance.SLM.SaveLocal();
            }
        }
    }


    private void SaveGame(ISavedGameMetadata game)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;


        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        // The description shows the device's local time when the commit was built.
        builder = builder.WithUpdatedDescription("Saved game at " + DateTime.Now);


        // The JSON is encoded as ASCII, the same encoding OnSavedGameDataRead uses to turn the
        // bytes back into a string.
        byte[] savedData = Encoding.ASCII.GetBytes(JsonUtility.ToJson(GlobalManager.pData));

        // Commit the update.
        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }

    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
        }
        else
        {
        }

    }

    void LoadGame(ISavedGameMetadata game, bool useLastTimeOverride = true, bool isCloudOverride = true)
    {
        _useLastTimeOverride = useLastTimeOverride;
        _isCloudOverride = isCloudOverride;
        PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, OnSavedGameDataRead);
    }

    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            string cloudData;
            // An empty slot is read as the default player data, so the merge always gets valid
            // JSON.
            if (data.Length == 0)
            {
                cloudData = JsonUtility.ToJson(SaveLoadManager.DefaultPD);
            }
            else
            {
                cloudData = Encoding.ASCII.GetString(data);
            }
            // The local copy comes from the PlayerPrefs key "PlayerData", with the default player
            // data used when that key is absent.
            string localData = PlayerPrefs.GetString("PlayerData", JsonUtility.ToJson(SaveLoadManager.DefaultPD));

            // Merges the local and cloud JSON into GlobalManager.pData, according to the two flags
            // stored by LoadGame.
            SaveLoadManager.JsonToPlayerData(localData, cloudData, GlobalManager.pData, _useLastTimeOverride, _isCloudOverride, startGameCanves);

        }
        else
        {
            // As when the open fails: the local save is loaded and the start canvas shown.
            GlobalManager.instance.SLM.LoadLocal();
            if (startGameCanves != null)
            {
                startGameCanves.SetActive(true);
            }
        }
    }



    public void DeleteGameData()
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // Uses the same slot name and conflict rules as loading and saving, and does not check
        // sign-in first.
        savedGameClient.OpenWithAutomaticConflictResolution("PlayerData",
                                    DataSource.ReadCacheOrNetwork,
                                    ConflictResolutionStrategy.UseLongestPlaytime,
                                    DeleteSavedGame);
    }

    public void DeleteSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // The delete is only attempted after a successful open, and no callback reports its
            // result.
            savedGameClient.Delete(game);
        }
        else
        {
        }
    }


}
