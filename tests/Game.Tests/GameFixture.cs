/*
 * Gives every test class a base that boots the game through the host and tears it down again. The
 * constructor points persistent data at a fresh temp folder, clears the offline switch and seeds
 * Random. Dispose clears the switch, resets the engine loop and deletes that folder. The game,
 * engine loop and environment are shared static state, so the assembly turns off parallel test
 * runs. Helpers boot, run console commands, enter a level, spawn prefabs and count live objects by
 * name.
 */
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
            // A new GUID in the folder name gives each test its own empty save location, so saves
            // written by earlier tests are not read back.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            // Null removes the variable; a test that wants an offline start sets it after
            // construction and before booting.
            Environment.SetEnvironmentVariable("PLAY_GAMES_OFFLINE", null);
            // A fixed seed makes every run draw the same random sequence, so timed spawn checks
            // repeat exactly.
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
            // Every command must report success, and the command text is the assertion message, so
            // a failure names the line that failed.
            foreach (var line in lines) Assert.True(Commands.Execute(line), line);
        }

        protected static PlayerData Data => GlobalManager.pData;

        /// <summary>Starts the game and goes straight into a level with the given weapon.</summary>
        protected static LevelManager EnterLevel(string weapon = "Broom", bool awake = false, string level = "Level01", string ammo = "Dust")
        {
            // The selections are written after Boot and before the Game scene loads, so the level
            // starts with them.
            Boot();
            Data.SelectedWeponName = weapon;
            Data.SelectedAmmoPatternName = ammo;
            if (awake) Data.ownAwakeWeapons.Add(weapon);
            GlobalManager.instance.currentLevel = level;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
            // A tenth of a second lets the scene's start-up run before LevelManager.Instance is
            // read.
            EngineLoop.Run(0.1f);
            return LevelManager.Instance;
        }

        protected static GameObject Spawn(string prefab, Vector3 at)
            => UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab), at, Quaternion.identity);

        /// <summary>Lets a held shot fall freely.</summary>
        protected static GameObject Drop(string prefab, Vector3 at)
        {
            var go = Spawn(prefab, at);
            var rb = go.GetComponent<Rigidbody2D>();
            // A dynamic body with no constraints lets gravity act on the shot.
            rb.bodyType = RigidbodyType2D.Dynamic;
            rb.constraints = RigidbodyConstraints2D.None;
            return go;
        }

        /// <summary>
        /// Names match exactly, so instantiated prefabs must be counted with their "(Clone)"
        /// suffix.
        /// </summary>
        protected static int Count(string name) => System.Linq.Enumerable.Count(EngineLoop.LiveObjects, o => o.name == name);
    }
}
