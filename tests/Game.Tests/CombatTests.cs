/*
 * Drives a level through simulated taps, two-finger swipes and pinches, then checks the combat
 * results. It covers dust that flies and hits, projectiles that pass over creatures, a seed that
 * turns into a minion, knockback and death rewards, enemy fire, weapon skills and their combos,
 * and camera shake. Each test starts from EnterLevel, advances simulated time with EngineLoop.Run
 * or Step, and asserts on HP, MP, skill names, spawned clones and velocities. SpawnEnemy and
 * SkillSetup build the shared starting state, while SwipeBoth and Pinch encode the gestures that
 * pick a skill.
 */
using System.Linq;
using EZCameraShake;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CombatTests : GameTest
    {
        /// <summary>One enemy of the given code from the level's own spawner, woken and started.</summary>
        static Enemy SpawnEnemy(LevelManager lm, int code)
        {
            lm.spawner.Spawn(1, code);
            EngineLoop.Step();
            // Takes the last entry of currRoundEnemy as the enemy this call just spawned.
            return lm.spawner.currRoundEnemy[lm.spawner.currRoundEnemy.Count - 1].GetComponent<Enemy>();
        }

        [Fact]
        public void SweptDustFliesHitsAnEnemyAndIsDestroyed()
        {
            var lm = EnterLevel();
            var enemy = SpawnEnemy(lm, 0);
            EngineLoop.Run(0.6f);
            Commands.Tap(new Vector2(1400, 700));
            // Single throws unless the tap made exactly one Dust clone, so this line also checks
            // that one tap throws one projectile.
            var dust = EngineLoop.LiveObjects.Single(o => o.name == "Dust(Clone)");
            var start = dust.transform.position;
            EngineLoop.Run(0.2f);
            // After 0.2 s the dust must have moved more than one unit to the right, toward the tap
            // at screen x 1400.
            Assert.True(dust.transform.position.x > start.x + 1);
            EngineLoop.Run(2f);
            // A destroyed Unity object compares as false, so this asserts the dust was removed
            // within the further 2 s.
            Assert.False(dust);
            // Taps again up to six times, 2 s apart, and stops at the first hit, so the test
            // tolerates throws that miss.
            for (int i = 0; i < 6 && enemy.currHP == enemy.maxHP; i++)
            {
                Commands.Tap(new Vector2(1400, 700));
                EngineLoop.Run(2f);
            }
            // The first connecting hit must leave enemy code 0 between 4 and 6 HP, which bounds
            // the damage of one dust throw.
            Assert.InRange(enemy.currHP, 4f, 6f);
            Assert.Equal(0, Count("Dust(Clone)"));
        }

        [Fact]
        public void ProjectileIgnoresCreaturesWithoutItsCastTagAndTheGroundRemovesIt()
        {
            var lm = EnterLevel();
            var player = lm.player;
            // Dust dropped 1.5 units above the player, with ap set to 5, must leave the player at
            // full HP and still exist after 0.3 s; the ground then removes it within another
            // second.
            var dust = Drop("Ammo/Dust", player.transform.position + new Vector3(0, 1.5f, 0));
            dust.GetComponent<Projectile>().ap = 5;
            EngineLoop.Run(0.3f);
            Assert.True(dust);
            Assert.Equal(player.maxHP, player.currHP);
            EngineLoop.Run(1f);
            Assert.False(dust);
        }

        [Fact]
        public void SummonProjectileLeavesItsMinionAndNoDamage()
        {
            var lm = EnterLevel();
            var enemy = SpawnEnemy(lm, 0);
            // A seed dropped onto the enemy is used up within 0.5 s and leaves exactly one Sprout
            // clone, with the enemy still at full HP.
            var seed = Drop("Ammo/Seed", enemy.transform.position + new Vector3(0, 1.5f, 0));
            EngineLoop.Run(0.5f);
            Assert.False(seed);
            Assert.Equal(1, Count("Sprout(Clone)"));
            Assert.Equal(enemy.maxHP, enemy.currHP);
        }

        [Fact]
        public void EnemyKnockBackAndDeathPayTheLevel()
        {
            var lm = EnterLevel();
            var bat = SpawnEnemy(lm, 1);
            // With the flag true, KnockBack sets the velocity to (1, 2); with it false, the call
            // adds (1, 1), giving (2, 3).
            bat.KnockBack(1, 2, true);
            Assert.Equal(new Vector2(1, 2), bat.GetComponent<Rigidbody2D>().velocity);
            bat.KnockBack(1, 1, false);
            Assert.Equal(new Vector2(2, 3), bat.GetComponent<Rigidbody2D>().velocity);

            // 100 damage kills enemy code 1, which pays the level 3 coins and 1 dust crystal and
            // plays both pop sounds on the SFX source.
            Assert.True(Creature.Damage(bat, 100, 0));
            Assert.Equal(3, lm.coinCount);
            Assert.Equal(1, lm.dustCrystalCount);
            var played = GlobalManager.instance.SFXSource.played.Select(c => c.name).ToList();
            Assert.Contains("CoinPop", played);
            Assert.Contains("CrystalPop", played);
            // One step later the spawner field has no children left and exactly one CoinPop clone
            // exists.
            EngineLoop.Step();
            Assert.Equal(0, lm.spawner.field.childCount);
            Assert.Equal(1, Count("CoinPop(Clone)"));
        }

        [Fact]
        public void EnemiesShootThePlayer()
        {
            var lm = EnterLevel();
            lm.spawner.Spawn(1, 0);
            EngineLoop.Run(2f);
            // After 2 s, one enemy has taken at least 2 HP from the player but has not brought
            // them below 1.
            Assert.InRange(lm.player.currHP, 1f, lm.player.maxHP - 2f);
        }

        /// <summary>
        /// Two fingers, 200 pixels apart vertically, move by the same (dx, dy), so the swipe is
        /// read as one two-finger direction.
        /// </summary>
        static void SwipeBoth(float dx, float dy) => Commands.Swipe2(new Vector2(800, 500), new Vector2(800 + dx, 500 + dy), new Vector2(800, 700), new Vector2(800 + dx, 700 + dy));

        /// <summary>
        /// Two fingers 200 pixels apart on one row move outward by spread each; with 250 the gap
        /// grows from 200 to 700 pixels.
        /// </summary>
        static void Pinch(float spread) => Commands.Swipe2(new Vector2(900, 540), new Vector2(900 - spread, 540), new Vector2(1100, 540), new Vector2(1100 + spread, 540));

        /// <summary>
        /// Fills MP to 100 so skill costs can be read as differences, spawns enemy code 1 and sets
        /// its autoLaunchCD to 0.
        /// </summary>
        static (LevelManager, Enemy) SkillSetup(string weapon, bool awake = true)
        {
            var lm = EnterLevel(weapon, awake);
            lm.player.currMP = 100;
            var enemy = SpawnEnemy(lm, 1);
            enemy.GetComponent<Launcher>().autoLaunchCD = 0;
            return (lm, enemy);
        }

        [Fact]
        public void AxeThrowHitsThroughTheHitBoxThenComboesIntoTheArray()
        {
            var (lm, enemy) = SkillSetup("Axe");
            var skills = lm.player.skillHandler;
            // A rightward two-finger swipe with the Axe starts AxeThrow for 10 MP (100 to 90).
            SwipeBoth(400, 0);
            Assert.Equal("AxeThrow", skills.currentSkillName);
            Assert.Equal(90, lm.player.currMP);
            // The hit box is on at 0.15 s, the enemy is hurt one step later, and the combo window
            // opens 0.1 s after that.
            EngineLoop.Run(0.15f);
            Assert.True(skills.hitBox.enabled);
            EngineLoop.Step();
            Assert.True(enemy.currHP < enemy.maxHP);
            EngineLoop.Run(0.1f);
            Assert.True(skills.isComboable);

            float afterThrow = enemy.currHP;
            // A pinch inside the combo window chains AxeArray for 15 more MP (90 to 75), and it
            // deals further damage.
            Pinch(250);
            Assert.Equal("AxeArray", skills.currentSkillName);
            Assert.Equal(75, lm.player.currMP);
            EngineLoop.Run(0.6f);
            Assert.True(enemy.currHP < afterThrow);

            // One second later the handler is back on Default with the hit box off and the combo
            // closed, and a plain tap throws dust again.
            EngineLoop.Run(1f);
            Assert.Equal("Default", skills.currentSkillName);
            Assert.False(skills.hitBox.enabled);
            Assert.False(skills.isComboable);
            Commands.Tap(new Vector2(1400, 700));
            Assert.Equal(1, Count("Dust(Clone)"));
        }

        [Fact]
        public void SkillsNeedAnAwakenedWeaponEnoughMPAndTheComboWindow()
        {
            // Three gates are checked in turn: an unawakened Axe refuses the skill; 5 MP, below
            // the 10 that AxeThrow costs, refuses it and spends nothing; after 1.5 s the combo
            // window is shut, so the pinch does nothing and only the throw's 10 MP is spent.
            var (lm, _) = SkillSetup("Axe", awake: false);
            SwipeBoth(400, 0);
            Assert.Equal("Default", lm.player.skillHandler.currentSkillName);

            lm.player.GetComponentInChildren<Axe>().isAwake = true;
            lm.player.currMP = 5;
            SwipeBoth(400, 0);
            Assert.Equal("Default", lm.player.skillHandler.currentSkillName);
            Assert.Equal(5, lm.player.currMP);

            lm.player.currMP = 100;
            SwipeBoth(400, 0);
            EngineLoop.Run(1.5f);
            Pinch(250);
            Assert.Equal("Default", lm.player.skillHandler.currentSkillName);
            Assert.Equal(90, lm.player.currMP);
        }

        [Fact]
        public void RakeDownComboesIntoTheHook()
        {
            var (lm, enemy) = SkillSetup("Rake");
            // A downward swipe with the Rake starts RakeDown, which after 0.2 s leaves the enemy
            // moving at -0.2 on x (to three decimals). A rightward swipe then chains RakeHook, for
            // 25 MP spent in all.
            SwipeBoth(0, -400);
            Assert.Equal("RakeDown", lm.player.skillHandler.currentSkillName);
            EngineLoop.Run(0.2f);
            float afterDown = enemy.currHP;
            Assert.True(afterDown < enemy.maxHP);
            Assert.Equal(-0.2f, enemy.GetComponent<Rigidbody2D>().velocity.x, 3);
            SwipeBoth(400, 0);
            Assert.Equal("RakeHook", lm.player.skillHandler.currentSkillName);
            Assert.Equal(75, lm.player.currMP);
            EngineLoop.Run(0.2f);
            Assert.True(enemy.currHP < afterDown);
        }

        [Fact]
        public void StickUpComboesIntoStickDown()
        {
            var (lm, enemy) = SkillSetup("Stick");
            // With the Stick, an upward swipe starts StickUp and a downward swipe chains
            // StickDown; each must lower the enemy's HP further.
            SwipeBoth(0, 400);
            Assert.Equal("StickUp", lm.player.skillHandler.currentSkillName);
            EngineLoop.Run(0.2f);
            float afterUp = enemy.currHP;
            Assert.True(afterUp < enemy.maxHP);
            SwipeBoth(0, -400);
            Assert.Equal("StickDown", lm.player.skillHandler.currentSkillName);
            EngineLoop.Run(0.2f);
            Assert.True(enemy.currHP < afterUp);
        }

        [Fact]
        public void CameraShakeOffsetsTheCameraThenRestsAgain()
        {
            var lm = EnterLevel();
            var cam = CameraShaker.Instance.transform;
            var rest = cam.localPosition;
            // ShakeCamera(1) moves the camera's local position off rest within 0.15 s and returns
            // it exactly to rest within one more second.
            lm.player.skillHandler.ShakeCamera(1);
            EngineLoop.Run(0.15f);
            Assert.NotEqual(rest, cam.localPosition);
            EngineLoop.Run(1f);
            Assert.Equal(rest, cam.localPosition);
        }
    }
}
