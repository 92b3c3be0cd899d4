using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game afresh through the host, with its saves in a new temp folder and
    /// sign-in online unless the test says otherwise.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PLAY_GAMES_OFFLINE", null);
            UnityEngine.Random.InitState(7);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PLAY_GAMES_OFFLINE", null);
            EngineLoop.Reset();
            if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        }

        protected static void Boot(float seconds = 1)
        {
            Program.Boot();
            EngineLoop.Run(seconds);
        }

        protected static void Do(params string[] lines)
        {
            foreach (var line in lines) Assert.True(Commands.Execute(line), line);
        }

        protected static PlayerData Data => GlobalManager.pData;
    }
}
