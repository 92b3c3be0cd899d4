/*
 * Drives the launch scene and main menu through host commands and checks the scene change, the
 * fade curtain and mixer, the account buttons, upgrades, the weapon shop, sound sliders, language
 * switching, quitting and the balance logs. ToMenu boots, clicks Start and runs 1.5 seconds so the
 * menu is loaded before a test acts. Mixer reads an exposed mixer parameter by name, and TextOf
 * reads the text of a UI object found by name. Both read the shared GlobalManager state that Boot
 * sets up.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : GameTest
    {
        static void ToMenu()
        {
            Boot();
            Do("click StartButton", "run 1.5");
        }

        static float Mixer(string name)
        {
            GlobalManager.dHoder.mainMixer.GetFloat(name, out var v);
            return v;
        }

        static string TextOf(string name) => Commands.Find(name).GetComponent<Text>().text;

        [Fact]
        public void StartButtonLeadsToTheMainMenuBehindAClearedCurtain()
        {
            Boot();
            Assert.NotNull(Commands.Find("StartButton"));
            // Half a second after Start the scene is still Launch, Master is below -20 and the
            // curtain is mostly opaque.
            Do("click StartButton", "run 0.5");
            Assert.Equal("Launch", SceneManager.GetActiveScene().name);
            Assert.True(Mixer("Master") < -20);
            Assert.True(GlobalManager.instance.curtain.color.a > 0.5f);
            // After 1.5 more seconds MainMenu is active, the curtain is nearly clear and ignores
            // raycasts so clicks reach the menu, and Master is back at 0.
            Do("run 1.5");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            var curtain = GlobalManager.instance.curtain;
            Assert.True(curtain.color.a < 0.05f);
            Assert.False(curtain.raycastTarget);
            Assert.Equal(0, Mixer("Master"));
        }

        [Fact]
        public void ASecondLaunchSceneLeavesTheFirstGlobalInCharge()
        {
            ToMenu();
            // Loading Launch again creates a second set of globals; gpgs must still be set
            // afterwards.
            SceneManager.LoadScene("Launch");
            EngineLoop.Run(1);
            Assert.True(GlobalManager.gpgs);
            var log = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(log);
            // Console output is captured only while MainMenu loads, and the finally restores it so
            // a failure cannot leave later tests writing into this log.
            try { SceneManager.LoadScene("MainMenu"); EngineLoop.Run(1); }
            finally { Console.SetOut(stdout); }
            Assert.DoesNotContain("Error", log.ToString());
        }

        [Fact]
        public void AccountButtonsSaveResetAndLoad()
        {
            ToMenu();
            Data.coinAmt = 12;
            // Save writes JSON to PlayerPrefs; Reset then zeroes the data and leaves the
            // PlayerPrefs entry empty, and Load brings the 12 coins back from the cloud, as its
            // notice says.
            Do("click SaveButton");
            Assert.Contains("\"coinAmt\":12", PlayerPrefs.GetString("PlayerData"));
            Do("click ResetButton");
            Assert.Equal(0, Data.coinAmt);
            Assert.Equal("", PlayerPrefs.GetString("PlayerData"));
            Do("click LoadButton");
            Assert.Equal(12, Data.coinAmt);
            Assert.Equal("Load cloud data.", GlobalManager.instance.messageTxt.text);
        }

        [Fact]
        public void UpgradesCostCoinsAreRefusedWithoutThemAndEndAtMax()
        {
            ToMenu();
            Data.coinAmt = 15;
            // With 15 coins the first attack upgrade costs 10, leaving 5 and raising the level to
            // 2; the next step costs 20.
            Do("click AttackPointButton");
            Assert.Equal(2, Data.atkPowerLevel);
            Assert.Equal(5, Data.coinAmt);
            Assert.Equal("20", TextOf("AttackPointCost"));
            var pips = Commands.Find("AttackPointLG").transform;
            // Level pips: child 1 turns white at level 2 while child 2 does not.
            Assert.Equal(Color.white, pips.GetChild(1).GetComponent<Image>().color);
            Assert.NotEqual(Color.white, pips.GetChild(2).GetComponent<Image>().color);

            // Five coins are short of the 20 needed, so the click changes neither level nor coins.
            Do("click AttackPointButton");
            Assert.Equal(2, Data.atkPowerLevel);
            Assert.Equal(5, Data.coinAmt);

            Data.fruitLevel = 4;
            Data.coinAmt = 50;
            // From fruit level 4 one upgrade reaches 5, the maximum; the cost then reads Max, the
            // coin icon is gone and a further click changes nothing.
            Do("click FruitButton");
            Assert.Equal(5, Data.fruitLevel);
            Assert.Equal("Max", TextOf("FruitCost"));
            Assert.Null(Commands.Find("FruitCoinImg"));
            Do("click FruitButton");
            Assert.Equal(5, Data.fruitLevel);
        }

        [Fact]
        public void WeaponShopUnlocksAwakensAndSelects()
        {
            ToMenu();
            Data.coinAmt = 25;
            Data.gemAmt = 2;
            var products = Commands.Find("WeaponShop").GetComponent<WeaponDisplay>().products;
            // Unlocking product 1, the Axe, costs 10 of the 25 coins, and its price then reads 20
            // for awakening.
            Do("click UnlockButton 1");
            Assert.Contains("Axe", Data.ownWeapons);
            Assert.Equal(15, Data.coinAmt);
            Assert.Equal("20", products[1].priceTxt.text);

            // With 15 coins neither click goes through: Stick stays locked, Axe is not awakened,
            // and gems stay at 2.
            Do("click UnlockButton 3", "click UnlockButton 1");
            Assert.DoesNotContain("Stick", Data.ownWeapons);
            Assert.DoesNotContain("Axe", Data.ownAwakeWeapons);
            Assert.Equal(2, Data.gemAmt);

            Data.coinAmt = 20;
            // With exactly 20 coins the awakening succeeds and leaves 0; the product then hides
            // its unlock button and shows its tip button.
            Do("click UnlockButton 1");
            Assert.Contains("Axe", Data.ownAwakeWeapons);
            Assert.Equal(0, Data.coinAmt);
            Assert.False(products[1].unlockBtn.gameObject.activeSelf);
            Assert.True(products[1].tipBtn.activeSelf);

            // SelectButton 2 picks the Axe, and only the tick of products[1] shows.
            Do("click SelectButton 2");
            Assert.Equal("Axe", Data.SelectedWeponName);
            Assert.Equal(new[] { false, true, false, false }, products.Select(p => p.tick.activeSelf).ToArray());
        }

        [Fact]
        public void SoundSlidersSetTheMixerThroughTheCurve()
        {
            ToMenu();
            // A BGM slider at 0.5 gives -12 on bgmVolume through the curve, a full SFX slider
            // gives 0, and moving the SFX slider plays a sample clip last.
            Do("click SettingsButton", "slide BGMSlider 0.5", "slide SFXSlider 1");
            Assert.Equal(0.5f, Data.bgmLevel);
            Assert.Equal(-12, Mixer("bgmVolume"));
            Assert.Equal(0, Mixer("sfxVolume"));
            Assert.Equal("SampleSFX", GlobalManager.instance.SFXSource.played.Last().name);
        }

        [Fact]
        public void LanguageCyclesBothWaysAndReachesHiddenSwitchers()
        {
            ToMenu();
            Do("click LanguageNext");
            Assert.Equal("Balayez !", TextOf("Title"));
            // After three Next clicks the title reads Sweep!, and one Prev from there lands on
            // German, so Prev walks the same cycle backwards.
            Do("click LanguageNext", "click LanguageNext");
            Assert.Equal("Sweep!", TextOf("Title"));
            Do("click LanguagePrev");
            Assert.Equal("Fegen!", TextOf("Title"));
            Do("click SettingsButton");
            // The settings panel, opened only now, still shows the language chosen while it was
            // hidden.
            Assert.Equal("Deutsch", TextOf("LanguageLabel"));
        }

        [Fact]
        public void EscapeTwiceWithinOneAndAHalfSecondsQuits()
        {
            ToMenu();
            // The first Escape only shows a notice.
            Do("key Escape");
            Assert.Equal("Double tap return to exit game", GlobalManager.instance.messageTxt.text);
            // Two seconds is past the 1.5-second window, so this Escape counts as a new first
            // press and does not quit.
            Do("run 2", "key Escape");
            Assert.False(Application.isQuitRequested);
            // This press comes 0.5 seconds after the last one, inside the window, so the game asks
            // to quit.
            Do("run 0.5", "key Escape");
            Assert.True(Application.isQuitRequested);
        }

        [Fact]
        public void BalanceLogsPrintTheirSums()
        {
            Boot();
            var log = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(log);
            // Each menu command runs a named log action on an asset: the coin reward log on the
            // data holder, then the enemy amount log on Level01.
            try { Do("menu dataHolder CoinRewardLog", "menu Levels/Level01 EnemyAmountLog"); }
            finally { Console.SetOut(stdout); }
            var text = log.ToString();
            // Carriage returns are removed so the multi-line match works with either line ending;
            // the sum 11.2 is wave 1's 4 plus wave 2's 7.2.
            Assert.Contains("< Level 01 >\n  wave 01 --> 4\n  wave 02 --> 7.2", text.Replace("\r", ""));
            Assert.Contains("SUM Q4 (wave:02) --> 11.2", text);
            Assert.Contains("0 : 3.8", text);
            Assert.Contains("1 : 1.2", text);
        }
    }
}
