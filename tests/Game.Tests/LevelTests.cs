/*
 * Plays levels through the host and checks wave spawning, rewards and saving, tap and swipe input,
 * fruit healing, pausing and balance counting. Most tests enter Level01 with the default weapon,
 * then advance game time with EngineLoop.Run so timers and coroutines fire in order. KillField
 * clears the enemy field by dealing overwhelming damage to every child of the spawner's field. The
 * assertions read game state, the active scene, UI texts, the list of played sound clips and the
 * JSON saved in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class LevelTests : GameTest
    {
        static List<Enemy> KillField(LevelManager lm)
        {
            // ToList reads every child's Enemy before any damage is dealt, so killing enemies
            // cannot change the set being walked.
            var enemies = Enumerable.Range(0, lm.spawner.field.childCount).Select(i => lm.spawner.field.GetChild(i).GetComponent<Enemy>()).ToList();
            foreach (var e in enemies) Creature.Damage(e, 1000, 0);
            return enemies;
        }

        static string Scene => SceneManager.GetActiveScene().name;

        [Fact]
        public void WavesFollowTheTemplateAndAWinCreditsUnlocksAndSaves()
        {
            var lm = EnterLevel();
            Assert.Equal(2, lm.maxWave);
            // At 3.5 seconds the first wave of two slimes is on the field.
            EngineLoop.Run(3.5f);
            Assert.Equal(new[] { "Slime(Clone)", "Slime(Clone)" }, KillField(lm).Select(e => e.name));
            // Once the field is cleared the wave counter moves on: 1.5 seconds later it reads 1,
            // and 5 seconds after that the second wave has arrived.
            EngineLoop.Run(1.5f);
            Assert.Equal(1, lm.wave);
            EngineLoop.Run(5f);
            Assert.Equal(2, lm.wave);
            Assert.Equal("2/2", Commands.Find("WaveText").GetComponent<UnityEngine.UI.Text>().text);
            var second = KillField(lm);
            Assert.Equal(3, second.Count);
            // Expected coins are a fixed 4 plus the coinReward of each of the three second-wave
            // enemies; crystals are the sum of their crystalReward. Taking these sums from the
            // killed enemies keeps the check independent of the enemy prefabs' values.
            int coins = 4 + second.Sum(e => e.coinReward), crystals = second.Sum(e => e.crystalReward);
            EngineLoop.Run(0.5f);
            Assert.NotNull(Commands.Find("ResultScreen"));
            // Ten seconds cover the result screen and the return to MainMenu, after which credits,
            // the unlocked level, the play count and the save are checked.
            EngineLoop.Run(10f);
            Assert.Equal("MainMenu", Scene);
            Assert.Equal(coins, Data.coinAmt);
            Assert.Equal(crystals, Data.gemAmt);
            Assert.Equal(1, Data.highestLimitedLevel);
            Assert.Equal(1, PlayerPrefs.GetInt("GameTimes"));
            // Checking the raw JSON in PlayerPrefs shows the credited coins were written to the
            // save, not only held in memory.
            Assert.Contains("\"coinAmt\":" + coins, PlayerPrefs.GetString("PlayerData"));
        }

        [Fact]
        public void TheLevelManagerWakesFirstWhereverItStandsInTheScene()
        {
            Boot();
            GlobalManager.instance.currentLevel = "Level02";
            LevelManager lm = null;
            // The spawner is added before the level manager in the same build step; reading
            // Level02's four waves shows the manager set itself up even though it was added
            // second.
            EngineLoop.Build(() =>
            {
                new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
                lm = new GameObject("LevelManager").AddComponent<LevelManager>();
            });
            Assert.Equal(4, lm.maxWave);
        }

        [Fact]
        public void ALossCreditsCoinsButNoCrystals()
        {
            var lm = EnterLevel();
            // One enemy is spawned directly so there is something to kill before the player dies;
            // the loss then credits 3 coins, no crystals and no new level.
            lm.spawner.Spawn(1, 1);
            EngineLoop.Step();
            KillField(lm);
            Creature.Damage(lm.player, 1000, 0);
            Assert.True(lm.player.GetComponent<Animator>().GetBool("isDead"));
            EngineLoop.Run(10f);
            Assert.Equal("MainMenu", Scene);
            Assert.Equal(3, Data.coinAmt);
            Assert.Equal(0, Data.gemAmt);
            Assert.Equal(0, Data.highestLimitedLevel);
        }

        [Fact]
        public void SweepThrowsTheChosenAmmoByTapOrKeyAfterTheCooldown()
        {
            EnterLevel(ammo: "Seed");
            // The wait lets the sweep cooldown that starts with the level run out before the first
            // tap.
            EngineLoop.Run(0.6f);
            Commands.Tap(new Vector2(1400, 700));
            // The second tap comes straight after the first, inside the cooldown, so only one seed
            // exists.
            Commands.Tap(new Vector2(1400, 700));
            Assert.Equal(1, Count("Seed(Clone)"));
            // After 0.7 more seconds the cooldown has passed, and the A key throws a second seed
            // and plays Sweep a second time.
            EngineLoop.Run(0.7f);
            Commands.Key(KeyCode.A);
            Assert.Equal(2, Count("Seed(Clone)"));
            Assert.Equal(2, GlobalManager.instance.SFXSource.played.Count(c => c.name == "Sweep"));
        }

        [Fact]
        public void EachSwipeKindRaisesItsEvent()
        {
            EnterLevel();
            var got = new List<string>();
            var sm = SwipeManager.inst;
            sm.OnClickCMD.AddListener(() => got.Add("Click"));
            sm.OnLinerCMD.AddListener(p => got.Add("Liner " + (LinerEnum)p));
            sm.OnCurveCMD.AddListener(p => got.Add("Curve " + (CurveEnum)p));
            sm.OnRingCMD.AddListener(p => got.Add("Ring " + (RingEnum)p));
            sm.OnSameCMD.AddListener(p => got.Add("Same " + (SameEnum)p));
            sm.OnReverseCMD.AddListener(p => got.Add("Reverse " + (ReverseEnum)p));
            // Arc returns the point at the given angle in degrees on a circle of radius r around
            // (1000, 500).
            Vector2 Arc(float r, double deg) => new Vector2(1000 + r * (float)System.Math.Cos(deg * System.Math.PI / 180), 500 + r * (float)System.Math.Sin(deg * System.Math.PI / 180));

            Commands.Tap(new Vector2(900, 500));
            Commands.Swipe(new Vector2(600, 500), new Vector2(1000, 500));
            // Seven points from 180 down to 90 degrees in 15-degree steps trace a quarter arc of
            // radius 300.
            Commands.Swipe(Enumerable.Range(0, 7).Select(i => Arc(300, 180 - 15 * i)).ToArray());
            // Twelve points stepping by -30 degrees, from 0 to -330, trace nearly a whole circle
            // of radius 150 with decreasing angle.
            Commands.Swipe(Enumerable.Range(0, 12).Select(i => Arc(150, -30 * i)).ToArray());
            // Two fingers moving side by side from y 400 to 800 make the Same gesture.
            Commands.Swipe2(new Vector2(800, 400), new Vector2(800, 800), new Vector2(1000, 400), new Vector2(1000, 800));
            // Two fingers moving toward each other, from 600 and 1300 to 850 and 1050, make the
            // pinch reported as Reverse.
            Commands.Swipe2(new Vector2(600, 500), new Vector2(850, 500), new Vector2(1300, 500), new Vector2(1050, 500));

            // The same pinch with the fingers lifting in different frames.
            Touch T(int id, float x, float dx, TouchPhase phase) => new Touch { fingerId = id, position = new Vector2(x, 500), deltaPosition = new Vector2(dx, 0), phase = phase };
            void Frame(params Touch[] touches) { Input.SetTouches(touches); EngineLoop.Step(); }
            Frame(T(0, 600, 0, TouchPhase.Began), T(1, 1300, 0, TouchPhase.Began));
            // Six frames move each finger 40 pixels inward, ending at 840 and 1060.
            for (int x = 40; x <= 240; x += 40) Frame(T(0, 600 + x, 40, TouchPhase.Moved), T(1, 1300 - x, -40, TouchPhase.Moved));
            Frame(T(0, 840, 0, TouchPhase.Ended), T(1, 1060, 0, TouchPhase.Stationary));
            Frame(T(1, 1060, 0, TouchPhase.Ended));
            // The empty frame lets the gesture end after both fingers have lifted.
            Frame();
            // The hand-built pinch must give the same single Reverse event as the Swipe2 pinch,
            // even though its fingers lift one frame apart.
            Assert.Equal(new[] { "Click", "Liner Right", "Curve UR", "Ring Positive", "Same Up", "Reverse Srink", "Reverse Srink" }, got);
        }

        [Fact]
        public void ATappedFruitHealsHPAndMPAndGoesBackToTheTree()
        {
            var lm = EnterLevel();
            // Stopping the spawner's coroutines keeps enemies away, so only the fruit tree acts.
            lm.spawner.StopAllCoroutines();
            EngineLoop.Run(3.2f);
            // Single requires exactly one active fruit at 3.2 seconds.
            var fruit = EngineLoop.LiveObjects.Single(o => o.activeInHierarchy && o.GetComponent<Fruit>() != null);
            lm.player.currHP = 30;
            var p = fruit.transform.position;
            // The fruit's world position is turned into a screen point with the scale and offset
            // this host's tap input uses.
            Commands.Tap(new Vector2(p.x * 108 + 960, p.y * 108 + 540));
            Assert.True(lm.player.tongue.GetComponent<LineRenderer>().enabled);
            EngineLoop.Run(1f);
            // After a second HP has risen from 30 to 40 and MP to 15.
            Assert.Equal(40, lm.player.currHP);
            Assert.Equal(15, lm.player.currMP);
            Assert.False(fruit.activeSelf);
            // The eaten fruit is deactivated and parented back under the tree's fruitField.
            Assert.Equal(lm.tree.fruitField, fruit.transform.parent);
            Assert.Contains(GlobalManager.instance.SFXSource.played, c => c.name == "FruitClick");

            EngineLoop.Run(9f);
            // After nine more seconds the tree shows three active fruit again.
            Assert.Equal(3, EngineLoop.LiveObjects.Count(o => o.activeInHierarchy && o.GetComponent<Fruit>() != null));
        }

        [Fact]
        public void PauseHoldsTheWavesUntilResumed()
        {
            var lm = EnterLevel();
            Commands.Click("PauseButton");
            // Five paused seconds are longer than the 3.5 that normally bring the first wave, so
            // an empty field shows the waves are held.
            EngineLoop.Run(5f);
            Assert.Equal(0, lm.spawner.field.childCount);
            Commands.Click("ResumeButton");
            EngineLoop.Run(3f);
            Assert.True(lm.spawner.field.childCount > 0);
        }

        [Fact]
        public void BalanceModeCountsAttemptsAndShots()
        {
            var lm = EnterLevel();
            // Set switches the player's balance flag on through the host; over two seconds the
            // player makes 120 sweep attempts, of which 2 or 3 succeed, and APS_AVG comes out at
            // 1.
            Commands.Set("Player", "Player.isBalanceAdjustment", "true");
            EngineLoop.Run(2f);
            Assert.Equal(120, lm.player.sweeptimes);
            Assert.InRange(lm.player.sweepSuccesstimes, 2, 3);
            Assert.Equal(1, lm.player.APS_AVG);
        }
    }
}
