// Stand-in for the Google Play Games plug-in's saved-game API (GooglePlayGames.BasicApi.SavedGame):
// the types that GPGSManager names.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Only three of the plug-in's strategies are here. UseManual, UseLastKnownGood and
    /// UseMostRecentlySaved are absent.
    /// </summary>
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, InternalError = -1, TimeoutError = -2, AuthenticationError = -3, BadInputError = -4 }

    /// <summary>
    /// The plug-in's metadata also has IsOpen, TotalTimePlayed and CoverImageURL, which are absent
    /// here.
    /// </summary>
    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            string _description;

            public Builder WithUpdatedDescription(string description)
            {
                _description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate { UpdatedDescription = _description };
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
    }
}
