/*
 * Checks the rules that combat and saving build on. These cover when Creature.Damage refuses, the
 * spread of its randomised amount, its damage text and its single death, plus the HP regeneration
 * cap. They also cover choosing between local and cloud save JSON, weighted enemy picks in
 * WaveData, and the weapon and ammo name-to-index tables built from the data holder. Every test
 * except FinalCodePicksByWeight calls Boot first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CoreRulesTests : GameTest
    {
        /// <summary>
        /// Counts OnDead calls so the tests can show that death fires once and never fires for
        /// refused damage.
        /// </summary>
        class CountingCreature : Creature
        {
            public int deaths;
            public override void OnDead() => deaths++;
        }

        static CountingCreature NewCreature(float hp)
        {
            var c = new GameObject("Target").AddComponent<CountingCreature>();
            c.maxHP = hp;
            EngineLoop.Step();
            return c;
        }

        [Fact]
        public void DamageRefusesNoCreatureAndTheDead()
        {
            Boot();
            var c = NewCreature(10);
            c.currHP = 0;
            // Both a null target and a creature already at 0 HP are refused; the dead one keeps 0
            // HP and OnDead is not called.
            Assert.False(Creature.Damage(null, 5, 0));
            Assert.False(Creature.Damage(c, 5, 0));
            Assert.Equal(0, c.currHP);
            Assert.Equal(0, c.deaths);
        }

        [Fact]
        public void DamageFloatsWithinRatioPopsTheNumberAndKillsOnce()
        {
            Boot();
            var c = NewCreature(1000);
            for (int i = 0; i < 20; i++)
            {
                float before = c.currHP;
                // A ratio of 0.2 on 10 damage lets each hit land between 8 and 12, so twenty hits
                // take at most 240 of the 1000 HP and never kill.
                Assert.True(Creature.Damage(c, 10, 0.2f));
                Assert.InRange(before - c.currHP, 8f, 12f);
            }
            var pops = EngineLoop.LiveObjects.Where(o => o.name == "TextPop(Clone)").ToList();
            Assert.Equal(20, pops.Count);
            // Each successful hit spawns one TextPop, and its text is a plain unsigned integer.
            Assert.Matches("^[0-9]+$", pops[0].GetComponent<Text>().text);

            // Overkill clamps HP to 0 and triggers death; a second hit on the dead creature
            // returns false, so OnDead runs once.
            Assert.True(Creature.Damage(c, 5000, 0));
            Assert.Equal(0, c.currHP);
            Assert.False(Creature.Damage(c, 5000, 0));
            Assert.Equal(1, c.deaths);
        }

        [Fact]
        public void RegenerateHPStopsAtMax()
        {
            Boot();
            var c = NewCreature(50);
            c.currHP = 45;
            // 45 + 20 = 65 is capped at maxHP 50.
            c.RegenerateHP(20);
            Assert.Equal(50, c.currHP);
        }

        /// <summary>
        /// The coin amount marks which JSON won: the tests pass 1 for local and 2 for cloud.
        /// </summary>
        static string Json(double playedTime, int coins) => "{\"playedTime\":" + playedTime + ",\"coinAmt\":" + coins + "}";

        /// <summary>
        /// With byTime, the longer playedTime wins and a tie goes to the cloud; without it,
        /// cloudOverride alone decides.
        /// </summary>
        [Theory]
        [InlineData(10, 20, true, true, 2)]   // cloud played longer
        [InlineData(20, 20, true, true, 2)]   // a tie goes to the cloud
        [InlineData(30, 20, true, true, 1)]   // local played longer
        [InlineData(30, 20, false, true, 2)]  // picked by hand: the cloud regardless of time
        [InlineData(10, 20, false, false, 1)] // picked by hand as local
        public void LoadPicksLocalOrCloudJson(double localTime, double cloudTime, bool byTime, bool cloudOverride, int expectedCoins)
        {
            Boot();
            var pd = ScriptableObject.CreateInstance<PlayerData>();
            var button = new GameObject("StartCanvas");
            // The button starts inactive, so the final assert shows the load activates it
            // whichever source wins.
            button.SetActive(false);
            SaveLoadManager.JsonToPlayerData(Json(localTime, 1), Json(cloudTime, 2), pd, byTime, cloudOverride, button);
            Assert.Equal(expectedCoins, pd.coinAmt);
            Assert.True(button.activeSelf);
        }

        [Fact]
        public void FinalCodePicksByWeight()
        {
            var wave = new WaveData { SpawnDatas = new[] { new SpawnPossiblePair { enemyCode = 3, weight = 25 }, new SpawnPossiblePair { enemyCode = 5, weight = 75 } } };
            // Weights 25 and 75 should pick code 3 about 500 times in 2000 draws; the range 400 to
            // 600 allows for random spread.
            int threes = Enumerable.Range(0, 2000).Count(_ => wave.finalCode == 3);
            Assert.InRange(threes, 400, 600);

            // A weight of 0 is never picked, and an empty SpawnDatas yields code 0.
            wave.SpawnDatas[0].weight = 0;
            Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal(5, wave.finalCode));

            wave.SpawnDatas = new SpawnPossiblePair[0];
            Assert.Equal(0, wave.finalCode);
        }

        [Fact]
        public void NameTablesFollowTheDataHolder()
        {
            Boot();
            var holder = GlobalManager.dHoder;
            // The index and name tables must follow weaponRef order in both directions; the fixed
            // checks after the loop pin Axe to 1, Seed to ammo 1 and Dust to ammo 0.
            for (int i = 0; i < holder.weaponRef.Length; i++)
            {
                Assert.Equal(holder.weaponRef[i].weaponName, GlobalManager.weaponIdxToName[i]);
                Assert.Equal(i, GlobalManager.weaponNameToIdx[holder.weaponRef[i].weaponName]);
            }
            Assert.Equal(1, GlobalManager.weaponNameToIdx["Axe"]);
            Assert.Equal("Seed", GlobalManager.ammoIdxToName[1]);
            Assert.Equal(0, GlobalManager.ammoNameToIdx["Dust"]);
        }
    }
}
