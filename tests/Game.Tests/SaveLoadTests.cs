/*
 * Checks how the game chooses between the local PlayerPrefs save and the Play Games cloud slot at
 * start-up, on save, on load and from the picker. SeedLocal writes a minimal local save with a
 * played time and a coin count, so a test can make the local copy play longer or shorter than the
 * cloud. Cloud reads the slot back directly through PlayGamesPlatform with conflicts resolved by
 * longest playtime. It returns pd as it stands when the call returns, so it depends on both
 * callbacks having run by then.
 */
using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveLoadTests : GameTest
    {
        static void SeedLocal(double playedTime, int coins)
            => PlayerPrefs.SetString("PlayerData", "{\"playedTime\":" + playedTime + ",\"coinAmt\":" + coins + "}");

        static string Notice => GlobalManager.instance.messageTxt.text;
        static bool StartShown => Commands.Find("StartCanvas") != null;

        static PlayerData Cloud()
        {
            PlayerData pd = null;
            PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution("PlayerData", DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, (status, meta) =>
                    PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(meta, (s, bytes) =>
                    {
                        pd = ScriptableObject.CreateInstance<PlayerData>();
                        // An empty slot yields zero bytes and so a PlayerData with default values;
                        // otherwise the bytes are read as ASCII JSON over the new instance.
                        if (bytes.Length > 0) JsonUtility.FromJsonOverwrite(Encoding.ASCII.GetString(bytes), pd);
                    }));
            return pd;
        }

        [Fact]
        public void StartUpSignedInTakesTheEmptyCloudOnATieThenShowsStart()
        {
            // With no local save both copies tie on played time, and the empty cloud copy is
            // taken.
            Boot();
            Assert.True(Social.localUser.authenticated);
            Assert.Equal("Load cloud data.", Notice);
            Assert.Equal(0, Data.coinAmt);
            Assert.True(StartShown);
        }

        [Fact]
        public void StartUpSignedInKeepsTheLocalSaveThatPlayedLonger()
        {
            // A local played time of 100 beats the empty cloud, so the local 7 coins are kept.
            SeedLocal(100, 7);
            Boot();
            Assert.Equal("Load local Data.", Notice);
            Assert.Equal(7, Data.coinAmt);
            Assert.True(StartShown);
        }

        [Fact]
        public void OfflineStartUpLoadsPlayerPrefsAndStillShowsStart()
        {
            // The switch is set before Boot so sign-in stays offline; the fixture clears it again
            // afterwards.
            Environment.SetEnvironmentVariable("PLAY_GAMES_OFFLINE", "1");
            SeedLocal(0, 5);
            Boot();
            Assert.False(Social.localUser.authenticated);
            Assert.Equal(5, Data.coinAmt);
            Assert.Equal("Load local Data.", Notice);
            Assert.True(StartShown);
        }

        [Fact]
        public void AFailedCloudReadFallsBackToTheLocalSaveAndShowsStart()
        {
            // Only Program.Boot runs, with no loop time, and a failed read is then fed straight to
            // the read callback, which falls back to the local save seeded in between.
            Program.Boot();
            SeedLocal(0, 6);
            GlobalManager.gpgs.OnSavedGameDataRead(SavedGameRequestStatus.InternalError, null);
            Assert.Equal(6, Data.coinAmt);
            Assert.True(StartShown);
        }

        [Fact]
        public void SaveCommitsToTheCloudWithALocalCopyAndOnlyLocallyOnceSignedOut()
        {
            Boot();
            Data.coinAmt = 9;
            // Saving while signed in puts 9 coins in the cloud and a copy in PlayerPrefs.
            GlobalManager.instance.SLM.Save();
            Assert.Equal(9, Cloud().coinAmt);
            Assert.Contains("\"coinAmt\":9", PlayerPrefs.GetString("PlayerData"));

            GlobalManager.gpgs.LogOut();
            Assert.Equal("Sign Out", Notice);
            Data.coinAmt = 4;
            // After sign-out this save reaches only PlayerPrefs, so the cloud still holds 9 after
            // signing back in.
            GlobalManager.instance.SLM.Save();
            Assert.Contains("\"coinAmt\":4", PlayerPrefs.GetString("PlayerData"));
            GlobalManager.gpgs.LogIn();
            Assert.Equal(9, Cloud().coinAmt);
        }

        [Fact]
        public void LoadTakesTheCloudWhenItPlayedLonger()
        {
            Boot(2);
            Data.coinAmt = 9;
            GlobalManager.instance.SLM.Save();
            // The local copy is reset to played time 0 after the cloud save, so the cloud copy has
            // played longer and Load takes its 9 coins.
            SeedLocal(0, 1);
            GlobalManager.instance.SLM.Load();
            Assert.Equal(9, Data.coinAmt);
            Assert.Equal("Load cloud data.", Notice);
        }

        [Fact]
        public void AHandPickedSaveWinsOverLongerLocalPlay()
        {
            Boot();
            Data.coinAmt = 3;
            GlobalManager.instance.SLM.Save();
            // The local copy claims 1000 played time, yet the slot picked in the selection UI
            // loads the cloud's 3 coins.
            SeedLocal(1000, 1);
            GlobalManager.gpgs.ShowSelectSavedGameUI();
            Assert.Equal(3, Data.coinAmt);
            Assert.Equal("Load cloud data.", Notice);
        }

        [Fact]
        public void DeleteEmptiesTheSlotSoThePickerHasNothing()
        {
            Boot();
            GlobalManager.instance.SLM.Save();
            GlobalManager.gpgs.DeleteGameData();
            // After the delete the picker finds nothing to load and reports cancel or error.
            GlobalManager.gpgs.ShowSelectSavedGameUI();
            Assert.Equal("Cancel or error.", Notice);
        }
    }
}
