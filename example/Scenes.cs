/*
 * Describes the Launch, MainMenu and Game scenes as builder methods registered by name with
 * EngineLoop. Each builder creates objects with Prefabs.Make, fills the fields an inspector would
 * hold and loads prefabs that Prefabs registered. It also wires buttons and events to lambdas or
 * component methods. Launch builds the global managers and a hidden start button, and MainMenu
 * builds the level buttons, shops, settings and account actions. Game builds the player, launcher,
 * spawner, tree and result screen, and hands the key parts to LevelManager at the end.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Prefabs;

namespace Host
{
    /// <summary>
    /// The three scenes as Unity's editor would hold them: their objects, the inspector's values and
    /// each button wired to the method the inspector names.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// These names are the ones passed to SceneManager.LoadScene and SceneController.ToScene;
        /// Program loads Launch first.
        /// </summary>
        public static void RegisterAll()
        {
            EngineLoop.RegisterScene("Launch", Launch);
            EngineLoop.RegisterScene("MainMenu", MainMenu);
            EngineLoop.RegisterScene("Game", Game);
        }

        /// <summary>
        /// Creates a child object with a Text component holding the given string.
        /// </summary>
        public static Text MakeText(string name, Transform parent, string text = "")
        {
            var t = Make(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Every button gets an Image and exactly one onClick listener; with a null parent it sits
        /// at the root.
        /// </summary>
        public static Button MakeButton(string name, Transform parent, UnityAction onClick)
        {
            var go = Make(name, parent);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>
        /// Maps a 0..1 level to -80 at 0, -12 at the midpoint and 0 at full; both SoundAdjusters
        /// use this same shape.
        /// </summary>
        static AnimationCurve VolumeCurve() => new AnimationCurve(new Keyframe(0, -80), new Keyframe(0.5f, -12), new Keyframe(1, 0));

        static void Launch()
        {
            // Global holds the shared managers; the message panel, curtain and GPGS object are
            // built as its children.
            var global = Make("Global");
            var gm = global.AddComponent<GlobalManager>();
            var slm = global.AddComponent<SaveLoadManager>();
            var sfx = global.AddComponent<AudioSource>();
            var sound = global.AddComponent<SoundAdjuster>();
            sound.volumeCurve = VolumeCurve();
            sound.sfxSample = new AudioClip("SampleSFX");

            gm.messagePanel = Make("MessagePanel", global.transform).AddComponent<Image>();
            gm.messageTxt = MakeText("MessageText", global.transform);
            gm.curtain = Make("Curtain", global.transform).AddComponent<Image>();
            // The curtain starts black.
            gm.curtain.color = Color.black;
            gm.TextPopVFX = Prefab<GameObject>("VFX/TextPop");
            gm.coinPopVFX = Prefab<GameObject>("VFX/CoinPop");
            gm.crystalPopVFX = Prefab<GameObject>("VFX/CrystalPop");
            gm.coinPopSFX = new AudioClip("CoinPop");
            gm.crystalPopSFX = new AudioClip("CrystalPop");
            gm.collisionAttackSFX = new AudioClip("CollisionAttack");
            // GlobalManager is handed the save/load manager, audio source and sound adjuster that
            // sit on the same object.
            gm.SLM = slm;
            gm.SFXSource = sfx;
            gm.soundAdjuster = sound;
            var gpgs = Make("GPGS", global.transform).AddComponent<GPGSManager>();

            var controller = Make("SceneController").AddComponent<SceneController>();
            var startCanvas = Make("StartCanvas");
            // The start button moves to MainMenu through this scene's SceneController.
            MakeButton("StartButton", startCanvas.transform, () => controller.ToScene("MainMenu"));
            // The start canvas starts hidden and is handed to the GPGS manager as startGameCanves.
            startCanvas.SetActive(false);
            gpgs.startGameCanves = startCanvas;
        }

        static void MainMenu()
        {
            var controller = Make("SceneController").AddComponent<SceneController>();
            var levels = Make("Levels");
            // Each iteration captures its own level variable, so Level01Button and Level02Button
            // each pass their own name before loading Game.
            foreach (var level in new[] { "Level01", "Level02" })
                MakeButton(level + "Button", levels.transform, () =>
                {
                    controller.SetLevelSettingName(level);
                    controller.ToScene("Game");
                });

            // The title's LanguageSwitcher holds one sample string per language, in the same order
            // as the fonts set in Language.
            var title = Language(MakeText("Title", null), "Sweep!", "Balayez !", "Fegen!");

            var shop = Make("UpgradeShop").AddComponent<TechnologyDisplay>();
            shop.darkColor = new Color(0.2f, 0.2f, 0.2f);
            shop.brightColor = Color.white;
            shop.coinColor = new Color(1, 0.85f, 0.2f);
            // Each cost table has one entry per pip on its track: ten for attack points, attack
            // speed and max HP, and five for tongue speed and fruit.
            shop.attackPointCosts = new[] { 0, 10, 20, 40, 70, 110, 160, 220, 300, 400 };
            shop.attackSpeedCosts = new[] { 0, 10, 20, 40, 70, 110, 160, 220, 300, 400 };
            shop.tongueSpeedCosts = new[] { 0, 8, 16, 30, 50 };
            shop.maxHpCosts = new[] { 0, 10, 20, 40, 70, 110, 160, 220, 300, 400 };
            shop.fruitCosts = new[] { 0, 8, 16, 30, 50 };
            // Builds one upgrade track under the shop: a group of pips, a coin image, a cost text
            // and a buy button. It returns the pip group, and the out parameters write the coin
            // image and cost text straight into the shop's fields.
            GameObject Track(string name, int pips, UnityAction buy, out GameObject coinImg, out Text cost)
            {
                var track = Make(name, shop.transform);
                var lg = Make(name + "LG", track.transform);
                for (int i = 0; i < pips; i++) Make("Pip", lg.transform).AddComponent<Image>();
                coinImg = Make(name + "CoinImg", track.transform);
                cost = MakeText(name + "Cost", track.transform);
                MakeButton(name + "Button", track.transform, buy);
                return lg;
            }
            shop.attackPointLG = Track("AttackPoint", 10, shop.AttackPointUpgrade, out shop.attackPointCoinImg, out shop.attackPointCostDisplay);
            shop.attackSpeedLG = Track("AttackSpeed", 10, shop.AttackSpeedUpgrade, out shop.attackSpeedCoinImg, out shop.attackSpeedCostDisplay);
            shop.tongueSpeedLG = Track("TongueSpeed", 5, shop.TongueSpeedUpgrade, out shop.tongueSpeedCoinImg, out shop.tongueSpeedCostDisplay);
            shop.maxHpLG = Track("MaxHp", 10, shop.MaxHpUpgrade, out shop.maxHpCoinImg, out shop.maxHpCostDisplay);
            shop.fruitLG = Track("Fruit", 5, shop.FruitUpgrade, out shop.fruitCoinImg, out shop.fruitCostDisplay);

            var weaponShop = Make("WeaponShop").AddComponent<WeaponDisplay>();
            weaponShop.productsArea = Make("Products", weaponShop.transform).transform;
            // The products area starts empty; the weapon shop gets the UI/WeaponProduct prefab as
            // its template.
            weaponShop.weaponProductRef = Prefab<GameObject>("UI/WeaponProduct");

            var settings = Make("SettingsPanel");
            var sound = settings.AddComponent<SoundAdjuster>();
            sound.volumeCurve = VolumeCurve();
            sound.sfxSample = new AudioClip("SampleSFX");
            sound.bgmSlider = Make("BGMSlider", settings.transform).AddComponent<Slider>();
            sound.sfxSlider = Make("SFXSlider", settings.transform).AddComponent<Slider>();
            // The sliders are wired to the adjuster's level setters, so value changes reach
            // SetBGMLevel and SetSFXLevel.
            sound.bgmSlider.onValueChanged.AddListener(sound.SetBGMLevel);
            sound.sfxSlider.onValueChanged.AddListener(sound.SetSFXLevel);
            Language(MakeText("LanguageLabel", settings.transform), "English", "Français", "Deutsch");
            // The settings panel starts hidden; SettingsButton shows it and CloseSettingsButton
            // hides it again.
            MakeButton("CloseSettingsButton", settings.transform, () => settings.SetActive(false));
            settings.SetActive(false);
            MakeButton("SettingsButton", null, () => settings.SetActive(true));
            // The language arrows move the title's language index one step forward or back.
            MakeButton("LanguageNext", null, () => title.AdjustLanguageIdx(1));
            MakeButton("LanguagePrev", null, () => title.AdjustLanguageIdx(-1));

            var account = Make("Account");
            // Account buttons read static GlobalManager members inside their lambdas, so those are
            // looked up at click time and rely on the Global object built in Launch.
            MakeButton("SignInButton", account.transform, () => GlobalManager.gpgs.LogIn());
            MakeButton("SignOutButton", account.transform, () => GlobalManager.gpgs.LogOut());
            MakeButton("SaveButton", account.transform, () => GlobalManager.instance.SLM.Save());
            MakeButton("LoadButton", account.transform, () => GlobalManager.instance.SLM.Load());
            MakeButton("ChooseSaveButton", account.transform, () => GlobalManager.gpgs.ShowSelectSavedGameUI());
            MakeButton("DeleteSaveButton", account.transform, () => GlobalManager.gpgs.DeleteGameData());
            MakeButton("ResetButton", account.transform, () => GlobalManager.instance.SLM.ResetLocal());

            // CloseAppHelper is given the settings panel as its only object to check.
            Make("CloseAppHelper").AddComponent<CloseAppHelper>().inactiveToCheckObjs = new[] { settings };
        }

        /// <summary>
        /// Adds a text-mode LanguageSwitcher to the Text's object; the samples should match the
        /// three fonts in count and order.
        /// </summary>
        static LanguageSwitcher Language(Text text, params string[] samples)
        {
            var ls = text.gameObject.AddComponent<LanguageSwitcher>();
            ls.isUseText = true;
            ls.text = text;
            ls.tSamples = samples;
            // Three fonts, one per sample string, all the same placeholder.
            ls.fSamples = new[] { new Font("Latin"), new Font("Latin"), new Font("Latin") };
            return ls;
        }

        static void Game()
        {
            var controller = Make("SceneController").AddComponent<SceneController>();
            var lm = Make("LevelManager").AddComponent<LevelManager>();

            // The camera sits 10 units back on z, at the origin in x and y.
            var cam = Make("Main Camera", null, 0, 0);
            cam.transform.localPosition = new Vector3(0, 0, -10);
            cam.AddComponent<EZCameraShake.CameraShaker>();

            var swipe = Make("SwipeManager").AddComponent<SwipeManager>();
            // SwipeManager gets a commend time of 0.8 and a minimum swipe distance of 40.
            swipe.commendTime = 0.8f;
            swipe.minSwipeDistance = 40;

            var ground = Make("Ground", null, 0, -4.5f);
            ground.tag = "Ground";
            ground.layer = GroundLayer;
            ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
            // The ground is a 40 by 1 box at y = -4.5 whose TriggerDestroyer targets the Ammo tag.
            ground.AddComponent<TriggerDestroyer>().targetTags = new[] { "Ammo" };

            var launcher = Make("Launcher", null, -5.4f, -2.9f).AddComponent<Launcher>();
            launcher.launchPoint = Make("LaunchPoint", launcher.transform).transform;
            launcher.Pattern = Make("Pattern", launcher.transform).AddComponent<SpriteRenderer>();
            launcher.fullForce = new Vector2(1350, 1350);
            // Both factor curves rise linearly over 0..1: x from 0.2 to 1 and y from 0.3 to 1,
            // applied against a full force of 1350 on each axis.
            launcher.xFactor = AnimationCurve.Linear(0, 0.2f, 1, 1);
            launcher.yFactor = AnimationCurve.Linear(0, 0.3f, 1, 1);

            // The player stands at (-6, -3.5), left of the spawn point at (5, -3).
            var playerGo = Make("Player", null, -6, -3.5f);
            playerGo.tag = "Player";
            playerGo.layer = PlayerLayer;
            playerGo.AddComponent<SpriteRenderer>();
            playerGo.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            playerGo.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.6f);
            var animator = playerGo.AddComponent<Animator>();
            var player = playerGo.AddComponent<Player>();
            var skills = playerGo.AddComponent<SkillHandler>();
            var particles = playerGo.AddComponent<ParticlePlayer>();
            particles.samples = new[] { Prefab<ParticleSystem>("VFX/WeaponFlash") };

            var tongue = Make("Tongue", playerGo.transform, 0.4f, 0.3f);
            // The tongue's line renderer starts disabled.
            tongue.AddComponent<LineRenderer>().enabled = false;
            player.tongue = tongue.AddComponent<Tongue>();
            player.weaponTrans = Make("WeaponPoint", playerGo.transform, 0.6f, 0).transform;
            player.weaponTrans.gameObject.AddComponent<SpriteRenderer>();
            // A thin trigger box, 0.8 wide and 0.2 high, placed 0.8 below the player for
            // GroundTester.
            var tester = Make("GroundTester", playerGo.transform, 0, -0.8f);
            var feet = tester.AddComponent<BoxCollider2D>();
            feet.size = new Vector2(0.8f, 0.2f);
            feet.isTrigger = true;
            tester.AddComponent<GroundTester>();
            // Centred 6 units ahead with width 10, the hit box spans local x 1 to 11 and starts
            // disabled; its TriggerNotifier2D names the player object as Receiver.
            var hitBoxGo = Make("HitBox", playerGo.transform, 6, 0.5f);
            var hitBox = hitBoxGo.AddComponent<BoxCollider2D>();
            hitBox.size = new Vector2(10, 3);
            hitBox.isTrigger = true;
            hitBox.enabled = false;
            hitBoxGo.AddComponent<TriggerNotifier2D>().Receiver = playerGo;
            var combo = Make("ComboVFX", playerGo.transform).AddComponent<ParticleSystem>();
            // Combo particles are set not to play on awake.
            combo.playOnAwake = false;
            var face = Make("Face", playerGo.transform, 0, 0.3f);
            face.AddComponent<SpriteRenderer>();
            var fd = face.AddComponent<FaceDisplay>();
            fd.commonSprite = new Sprite("FrogFace");
            fd.injuredSprite = new Sprite("FrogHurt");
            fd.deadSprite = new Sprite("FrogDead");

            player.sweepClip = new AudioClip("Sweep");
            player.skillHandler = skills;
            skills.hitBox = hitBox;
            skills.comboableVFX = combo;
            skills.comboSFX = new AudioClip("Combo");
            // Gives the animator one clip per skill trigger.
            SkillClips(animator);

            var spawner = Make("EnemySpawner").AddComponent<EnemySpawner>();
            spawner.spawnPoint = Make("SpawnPoint", spawner.transform, 5, -3).transform;
            // Field is a root transform; the show command counts its children as enemies.
            spawner.field = Make("Field").transform;

            var tree = Make("Tree", null, -3, 0).AddComponent<Tree>();
            tree.fruitSample = Prefab<Fruit>("Items/Fruit");
            tree.fruitField = Make("FruitField", tree.transform).transform;
            // Three fruit spawn points around the tree, with the middle one highest.
            tree.spawnTrans = new[]
            {
                Make("FruitPoint1", tree.transform, -1, 1.5f).transform,
                Make("FruitPoint2", tree.transform, 0, 2.2f).transform,
                Make("FruitPoint3", tree.transform, 1, 1.5f).transform
            };

            var waveDisplay = Make("WaveDisplay").AddComponent<WaveDisplay>();
            waveDisplay.waveTxt = MakeText("WaveText", waveDisplay.transform);

            var result = ResultScreen(controller);
            // Clearing every wave shows the result screen as a win, and the player's death shows
            // it as a loss.
            spawner.OnAllWaveOver.AddListener(() =>
            {
                result.SetGameResult(true);
                result.gameObject.SetActive(true);
            });
            lm.OnPlayerDead.AddListener(() =>
            {
                result.SetGameResult(false);
                result.gameObject.SetActive(true);
            });

            // Pause and resume set the time scale to 0 and 1 through the SceneController.
            MakeButton("PauseButton", null, () => controller.SetTimeScale(0));
            MakeButton("ResumeButton", null, () => controller.SetTimeScale(1));

            // LevelManager gets its references last, once all of them exist.
            lm.player = player;
            lm.spawner = spawner;
            lm.launcher = launcher;
            lm.tree = tree;
        }

        /// <summary>
        /// The player's animation: each skill trigger plays a clip whose events open the hit box,
        /// the combo window and the camera shake, and end by going back to the Default skill.
        /// </summary>
        static void SkillClips(Animator animator)
        {
            // Each event pairs a time within the clip with a method name and an optional argument.
            AnimatorEvent E(float time, string method, object arg = null) => new AnimatorEvent(time, method, arg);
            // One shared event at time 1.0 ends every clip by switching the skill name back to
            // Default.
            var toDefault = E(1.0f, "SwitchSkillNameTo", "Default");
            // The axe throw opens the hit box for 0.3 at time 0.1, calls ShakeCamera with 1 and
            // weapon effect 0, then opens the combo window for 0.7 at 0.2.
            animator.SetClip("AxeThrowTrigger", E(0.1f, "ActiveHitBoxForSec", 0.3f), E(0.1f, "ShakeCamera", 1f),
                E(0.1f, "CreateVFXInWeaponTransWithIdx", 0), E(0.2f, "ActiveComboCheeckForSec", 0.7f), toDefault);
            animator.SetClip("AxeArrayTrigger", E(0.1f, "HitConstantlyForSec", 0.8f), E(0.1f, "ShakeCamera", 0.5f), toDefault);
            animator.SetClip("RakeDownTrigger", E(0.1f, "ActiveHitBoxForSec", 0.3f), E(0.2f, "ActiveComboCheeckForSec", 0.7f), toDefault);
            animator.SetClip("RakeHookTrigger", E(0.1f, "ActiveHitBoxForSec", 0.3f), E(0.1f, "ShakeCamera", 1f), toDefault);
            animator.SetClip("StickUpTrigger", E(0.1f, "ActiveHitBoxForSec", 0.3f), E(0.2f, "ActiveComboCheeckForSec", 0.7f), toDefault);
            animator.SetClip("StickDownTrigger", E(0.1f, "ActiveHitBoxForSec", 0.3f), E(0.1f, "ShakeCamera", 1.2f),
                E(0.1f, "CreateVFXInWeaponTransWithIdx", 0), toDefault);
        }

        static ResultDisplay ResultScreen(SceneController controller)
        {
            // Most parts start hidden, and the screen itself is deactivated at the end; only the
            // listeners added in Game activate it.
            var screen = Make("ResultScreen");
            var rd = screen.AddComponent<ResultDisplay>();
            rd.BG = Make("BG", screen.transform).AddComponent<Image>();
            rd.titleText = MakeText("Title", screen.transform);
            rd.titleText.gameObject.SetActive(false);
            rd.coinAreaTrans = Make("CoinArea", screen.transform, 0, -1).transform;
            rd.coinTrans = Make("Coin", rd.coinAreaTrans).transform;
            rd.coinNumberText = MakeText("CoinNumber", rd.coinTrans);
            rd.crystalTrans = Make("Crystal", rd.coinAreaTrans, 0, 1).transform;
            rd.crystalNumberText = MakeText("CrystalNumber", screen.transform);
            rd.coinTrans.gameObject.SetActive(false);
            rd.crystalTrans.gameObject.SetActive(false);
            // Builds an inactive particle object under the screen, used for the three glow
            // effects.
            GameObject Hidden(string name)
            {
                var go = Make(name, screen.transform);
                go.AddComponent<ParticleSystem>();
                go.SetActive(false);
                return go;
            }
            rd.SoftFlareVFX = Hidden("SoftFlare");
            rd.coinBlingVFX = Hidden("CoinBling");
            rd.crystalBlingVFX = Hidden("CrystalBling");
            rd.dotSpradVFX = Prefab<GameObject>("VFX/DotSpread");
            rd.crystalBreakVFX = Prefab<GameObject>("VFX/CrystalBreak");
            rd.crystalNumBreakVFX = Prefab<GameObject>("VFX/NumBreak");
            rd.coinGainSFX = new AudioClip("CoinGain");
            rd.crystalGainSFX = new AudioClip("CrystalGain");
            rd.crystalBreakSFX = new AudioClip("CrystalBreak");
            rd.winColor = new Color(1, 0.85f, 0.2f);
            rd.loseColor = new Color(0.6f, 0.6f, 0.7f);
            rd.winSFX = new AudioClip("Win");
            rd.loseSFX = new AudioClip("Lose");
            // When the result animation finishes, the scene changes to MainMenu.
            rd.OnAnimDone.AddListener(() => controller.ToScene("MainMenu"));
            screen.SetActive(false);
            return rd;
        }
    }
}
