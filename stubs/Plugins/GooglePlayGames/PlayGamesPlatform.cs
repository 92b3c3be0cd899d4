// Stand-in for the Google Play Games plug-in, a sign-in service and a game's cloud save that is
// not to be had here. Sign-in succeeds as a local player unless the setting PLAY_GAMES_OFFLINE=1
// says offline, then it fails. Saved games live in memory for the run. Callbacks are called at once.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public class PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool _savedGames;

            public Builder EnableSavedGames()
            {
                _savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { EnableSavedGames = _savedGames };
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        readonly LocalPlayer _user = new LocalPlayer();
        readonly MemorySavedGameClient _savedGames;

        PlayGamesPlatform(PlayGamesClientConfiguration config)
        {
            if (config.EnableSavedGames) _savedGames = new MemorySavedGameClient(() => _user.authenticated);
        }

        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform(configuration);

        /// <summary>Makes this platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => _user;

        /// <summary>Null unless the configuration enabled saved games.</summary>
        public ISavedGameClient SavedGame => _savedGames;

        public void SignOut() => _user.authenticated = false;

        sealed class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName => authenticated ? Environment.UserName : "";

            public void Authenticate(Action<bool> callback)
            {
                authenticated = Environment.GetEnvironmentVariable("PLAY_GAMES_OFFLINE") != "1";
                callback(authenticated);
            }
        }
    }

    sealed class MemorySavedGameClient : ISavedGameClient
    {
        sealed class Slot : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; } = "";
            public DateTime LastModifiedTimestamp { get; set; }
            public byte[] Data = new byte[0];
        }

        readonly Func<bool> _signedIn;
        readonly List<Slot> _slots = new List<Slot>();

        public MemorySavedGameClient(Func<bool> signedIn) { _signedIn = signedIn; }

        /// <summary>Opens the named slot, creating an empty one if it is missing.</summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            if (!_signedIn())
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            var slot = _slots.FirstOrDefault(s => s.Filename == filename);
            if (slot == null)
            {
                slot = new Slot { Filename = filename, LastModifiedTimestamp = DateTime.Now };
                _slots.Add(slot);
            }
            completedCallback(SavedGameRequestStatus.Success, slot);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            // Only the slot's existence is checked. The plug-in answers BadInputError for metadata
            // that is not open, such as the metadata CommitUpdate returns, while here that slot
            // still reads back with Success.
            var slot = Find(metadata);
            if (!_signedIn()) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
            else if (slot == null) completedCallback(SavedGameRequestStatus.BadInputError, null);
            else completedCallback(SavedGameRequestStatus.Success, (byte[])slot.Data.Clone());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // In the same way, a slot that was already committed can be committed again here
            // without opening it first.
            var slot = Find(metadata);
            if (!_signedIn())
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (slot == null)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            slot.Data = (byte[])updatedBinaryData.Clone();
            slot.Description = updateForMetadata.UpdatedDescription ?? slot.Description;
            slot.LastModifiedTimestamp = DateTime.Now;
            _slots.Remove(slot);
            _slots.Add(slot);
            callback(SavedGameRequestStatus.Success, slot);
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            var slot = Find(metadata);
            if (slot != null) _slots.Remove(slot);
        }

        /// <summary>Logs the slots and picks the one written last; with none, the UI is closed.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (!_signedIn())
            {
                callback(SelectUIStatus.AuthenticationError, null);
                return;
            }
            Debug.Log(uiTitle + ": " + _slots.Count + " saved game(s)");
            foreach (var s in Enumerable.Reverse(_slots).Take((int)maxDisplayedSavedGames))
                Debug.Log("  " + s.Filename + " | " + s.Description + " | " + s.LastModifiedTimestamp);
            if (_slots.Count == 0) callback(SelectUIStatus.UserClosedUI, null);
            else callback(SelectUIStatus.SavedGameSelected, _slots[_slots.Count - 1]);
        }

        Slot Find(ISavedGameMetadata metadata) => _slots.FirstOrDefault(s => metadata != null && s.Filename == metadata.Filename);
    }
}
