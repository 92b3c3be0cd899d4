/*
 * Builds the game's prefabs in code and registers each one under a Resources path, so that scene
 * builders and game scripts can load them by path. RegisterAll first rewrites the layer name table
 * and registers the audio mixer. It then runs the builders in an order where later builders load
 * what earlier ones registered: effects before ammo and items, ammo before enemies, and the weapon
 * shop card last, because it uses Scenes' button and text helpers. Each builder creates a
 * GameObject with Make, attaches components, sets the fields an inspector would hold and registers
 * the object.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The project's assets as Unity's editor would hold them: layers, tags and the prefabs that the
    /// data holder and the scenes name, registered under their Resources paths. Art and sound are
    /// blank placeholders.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// These layer indices are used both for the names set in RegisterAll and for the layer
        /// assigned to objects, so changing one here moves both.
        /// </summary>
        public const int GroundLayer = 8, PlayerLayer = 9, EnemyLayer = 10, AmmoLayer = 11, BlockingLayer = 12;

        /// <summary>
        /// Shared by the coin and crystal pop effects and the weapon shop card, so the same two
        /// sprite instances serve every currency icon.
        /// </summary>
        public static readonly Sprite CoinSprite = new Sprite("Coin"), GemSprite = new Sprite("Gem");

        public static void RegisterAll()
        {
            // Clearing first drops any earlier names, so only these seven layers are named; index
            // 5 is UI.
            LayerMask.layerNames.Clear();
            LayerMask.layerNames[0] = "Default";
            LayerMask.layerNames[5] = "UI";
            LayerMask.layerNames[GroundLayer] = "Ground";
            LayerMask.layerNames[PlayerLayer] = "Player";
            LayerMask.layerNames[EnemyLayer] = "Enemy";
            LayerMask.layerNames[AmmoLayer] = "Ammo";
            LayerMask.layerNames[BlockingLayer] = "Blocking Layer";

            Resources.Register("Audio/MainMixer", new AudioMixer("MainMixer"));

            // Effects must run before Ammo and Items, which look up VFX/Hit and VFX/Heal, and Ammo
            // must run before Enemies, whose launcher loads Shots/EnemyShot.
            Effects();
            Weapons();
            Ammo();
            Enemies();
            Items();
            WeaponProduct();
        }

        public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // SetParent with false keeps local values, so x and y are always local to the parent;
            // with no parent they are plain positions, and z is always 0.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// A typed wrapper over Resources.Load, used here to fetch objects that earlier builders
        /// registered.
        /// </summary>
        public static T Prefab<T>(string path) where T : Object => Resources.Load<T>(path);

        static GameObject Particle(string path, float life)
        {
            // The object is named after the path's first slash, so "VFX/Hit" gives "Hit".
            var go = Make(path.Substring(path.IndexOf('/') + 1));
            go.AddComponent<ParticleSystem>();
            // Every particle effect built here is given an Autodestroy set to its life in seconds.
            go.AddComponent<Autodestroy>().second = life;
            Resources.Register(path, go);
            return go;
        }

        static void Effects()
        {
            var textPop = Make("TextPop");
            textPop.AddComponent<Text>();
            var fade = textPop.AddComponent<FadeOut>();
            // The popup text waits 0.3 s, fades over 0.6 s and is flagged for destruction once its
            // alpha reaches 0.
            fade.delay = 0.3f;
            fade.duration = 0.6f;
            fade.destoryWhenAlpha0 = true;
            Resources.Register("VFX/TextPop", textPop);

            // Both pops share one recipe; up is the largest upward force, and the smallest is 80%
            // of it.
            foreach (var (path, up) in new[] { ("VFX/CoinPop", 180f), ("VFX/CrystalPop", 240f) })
            {
                // Substring(4) removes the "VFX/" prefix, giving "CoinPop" and "CrystalPop".
                var pop = Make(path.Substring(4));
                pop.AddComponent<SpriteRenderer>().sprite = path.EndsWith("CoinPop") ? CoinSprite : GemSprite;
                pop.AddComponent<Rigidbody2D>();
                var boost = pop.AddComponent<ForceBooster>();
                boost.isYRandom = boost.isXRandom = true;
                // With both axes random, each pop's x force range is -40..40, and its y range is
                // 144..180 for coins or 192..240 for crystals.
                boost.randomFromV3 = new Vector3(-40, up * 0.8f);
                boost.randomToV3 = new Vector3(40, up);
                pop.AddComponent<Autodestroy>().second = 1f;
                Resources.Register(path, pop);
            }
            // Only the crystal pop also gets a ColorRandom with a two-colour catalogue; it is
            // fetched back by path once the loop has registered it.
            var crystal = Prefab<GameObject>("VFX/CrystalPop").AddComponent<ColorRandom>();
            crystal.isWithCatalog = true;
            crystal.colorCatalog = new[] { new Color(0.6f, 0.9f, 1f), new Color(0.9f, 0.6f, 1f) };

            Particle("VFX/Hit", 0.5f);
            Particle("VFX/WeaponFlash", 0.5f);
            Particle("VFX/DotSpread", 1.5f);
            Particle("VFX/CrystalBreak", 1f);
            Particle("VFX/NumBreak", 1f);
            // The heal effect also gets a ScaleTween from half size to one and a half times size
            // over 0.4 s.
            var heal = Particle("VFX/Heal", 0.8f).AddComponent<ScaleTween>();
            heal.from = Vector3.one * 0.5f;
            heal.to = Vector3.one * 1.5f;
            heal.duration = 0.4f;
        }

        static void Weapons()
        {
            // Shared setup for every weapon type; setup runs after the common fields so it can
            // fill the fields that only that subclass has.
            void Weapon<T>(string name, int[] prices, bool canAwake, System.Action<T> setup = null) where T : Weapon
            {
                var go = Make(name);
                var w = go.AddComponent<T>();
                w.weaponName = name;
                // Each weapon takes four price entries; the Broom has -1 in all four.
                w.prices = prices;
                w.isCanAwake = canAwake;
                w.mainSprite = new Sprite(name);
                // Only weapons that can awake get two tip sprites; the rest get an empty array,
                // not null.
                w.commendTips = canAwake ? new[] { new Sprite(name + "Tip1"), new Sprite(name + "Tip2") } : new Sprite[0];
                setup?.Invoke(w);
                Resources.Register("Weapons/" + name, go);
            }

            Weapon<Broom>("Broom", new[] { -1, -1, -1, -1 }, false);
            Weapon<Axe>("Axe", new[] { 10, -1, 20, -1 }, true, a => { a.axeThrowCost = 10; a.axeArrayCost = 15; a.axeHitSFX = new AudioClip("AxeHit"); });
            Weapon<Rake>("Rake", new[] { 50, -1, -1, 5 }, true, r => { r.rakeDownCost = 10; r.rakeHookCost = 15; r.rakeHitSFX = new AudioClip("RakeHit"); });
            Weapon<Stick>("Stick", new[] { -1, 3, -1, 6 }, true, s => { s.stickUpCost = 10; s.stickDownCost = 15; s.hitSFX = new AudioClip("StickHit"); });
        }

        /// <summary>
        /// Builds a kinematic, fully frozen trigger circle on the Ammo layer and tag; callers add
        /// the behaviour and register the object.
        /// </summary>
        static GameObject Shot(string name, string castTag, float radius)
        {
            var go = Make(name);
            go.tag = "Ammo";
            go.layer = AmmoLayer;
            go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
            var rb = go.AddComponent<Rigidbody2D>();
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.constraints = RigidbodyConstraints2D.FreezeAll;
            var col = go.AddComponent<CircleCollider2D>();
            col.isTrigger = true;
            col.radius = radius;
            return go;
        }

        static void Ammo()
        {
            var dust = Shot("Dust", "Enemy", 0.45f);
            dust.GetComponent<Rigidbody2D>().mass = 3;
            // Dust gets VFX/Hit as its hit effect and a heap sprite, and its Rotator is set to
            // face forward in 2D.
            var pj = dust.AddComponent<Projectile>();
            pj.heapSprite = new Sprite("DustHeap");
            pj.hitFX = Prefab<GameObject>("VFX/Hit");
            dust.AddComponent<Rotator>().isForwardOrientated2D = true;
            Resources.Register("Ammo/Dust", dust);

            // Sprout is registered under Items before Seed is built, so the seed can hold it as
            // its minion; each sprout gets a 2-second Autodestroy.
            var sprout = Make("Sprout");
            sprout.AddComponent<SpriteRenderer>().sprite = new Sprite("Sprout");
            sprout.AddComponent<Autodestroy>().second = 2f;
            Resources.Register("Items/Sprout", sprout);

            var seed = Shot("Seed", "Enemy", 0.45f);
            var summon = seed.AddComponent<SummonProjectile>();
            summon.ammoName = "Seed";
            summon.heapSprite = new Sprite("SeedHeap");
            summon.minion = sprout;
            Resources.Register("Ammo/Seed", seed);

            // The enemy shot is a smaller trigger whose cast tag is Player, registered under
            // Shots, where the enemy launcher loads it.
            var shot = Shot("EnemyShot", "Player", 0.3f).AddComponent<Projectile>();
            shot.castTag = "Player";
            shot.ammoName = "EnemyShot";
            Resources.Register("Shots/EnemyShot", shot.gameObject);
        }

        static void Enemies()
        {
            // hp, ap and the two rewards go to the Enemy component; shotCD becomes the launcher's
            // automatic launch interval.
            void Enemy(string name, float hp, float ap, int coins, int crystals, float shotCD)
            {
                var go = Make(name);
                go.tag = "Enemy";
                go.layer = EnemyLayer;
                go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
                go.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
                go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
                var e = go.AddComponent<Enemy>();
                e.maxHP = hp;
                // startAP and currAP start equal.
                e.startAP = e.currAP = ap;
                e.coinReward = coins;
                e.crystalReward = crystals;
                var scale = go.AddComponent<ScaleRandom>();
                // Scale is randomised between 0.9 and 1.1, kept equal on x and y.
                scale.isXYConsistent = scale.isNormalizeZ = true;
                scale.fromToXY = new Vector2(0.9f, 1.1f);

                var launcher = go.AddComponent<Launcher>();
                // The launcher inherits attack points from this enemy.
                launcher.apInheritCreature = e;
                launcher.launchPoint = Make("LaunchPoint", go.transform, -0.8f, 0.2f).transform;
                launcher.projectile = Prefab<GameObject>("Shots/EnemyShot");
                launcher.autoLaunchCD = shotCD;
                // The negative x force range sends shots leftward, toward the player, who stands
                // at x = -6 while enemies spawn at x = 5 in the Game scene.
                launcher.xForceRange = new Vector2(-400, -370);
                launcher.yForceRange = new Vector2(330, 360);

                var face = Make("Face", go.transform, 0, 0.2f);
                face.AddComponent<SpriteRenderer>();
                // The face holds three sprites named after the enemy, such as SlimeFace, SlimeHurt
                // and SlimeDead.
                var fd = face.AddComponent<FaceDisplay>();
                fd.commonSprite = new Sprite(name + "Face");
                fd.injuredSprite = new Sprite(name + "Hurt");
                fd.deadSprite = new Sprite(name + "Dead");
                Resources.Register("Enemies/" + name, go);
            }

            // Slime has 10 HP, 3 AP, 2 coins and no crystals; Bat has 12 HP, 4 AP, 3 coins and 1
            // crystal; both use a 5-second launch interval.
            Enemy("Slime", 10, 3, 2, 0, 5f);
            Enemy("Bat", 12, 4, 3, 1, 5f);
        }

        static void Items()
        {
            var fruit = Make("Fruit");
            var sr = fruit.AddComponent<SpriteRenderer>();
            sr.sprite = new Sprite("Fruit");
            fruit.AddComponent<CircleCollider2D>().isTrigger = true;
            // The fader targets only the fruit's own renderer, over 0.5 s.
            var fader = fruit.AddComponent<SpritesFader>();
            fader.duration = 0.5f;
            fader.targets = new[] { sr };
            var f = fruit.AddComponent<Fruit>();
            // Uses VFX/Heal, so Effects must already have run.
            f.VFX = Prefab<GameObject>("VFX/Heal");
            f.SFX = new AudioClip("Eat");
            f.clickSFX = new AudioClip("FruitClick");
            Resources.Register("Items/Fruit", fruit);
        }

        static void WeaponProduct()
        {
            // A shop card for one weapon, given to the MainMenu scene's weapon shop as
            // weaponProductRef.
            var root = Make("WeaponProduct");
            var wp = root.AddComponent<WeaponProduct>();
            wp.weaponImg = Make("WeaponImg", root.transform).AddComponent<Image>();
            wp.currencyImg = Make("CurrencyImg", root.transform).AddComponent<Image>();
            // The two buttons are wired to the card's own SelectWeapon and UnlockWeapon methods,
            // and the price text sits under the unlock button.
            wp.selectBtn = Scenes.MakeButton("SelectButton", root.transform, wp.SelectWeapon);
            wp.unlockBtn = Scenes.MakeButton("UnlockButton", root.transform, wp.UnlockWeapon);
            wp.priceTxt = Scenes.MakeText("PriceText", wp.unlockBtn.transform);
            wp.fog = Make("Fog", root.transform);
            wp.lockIcon = Make("LockIcon", root.transform);
            wp.tick = Make("Tick", root.transform);
            // Of the card's parts, only the tick starts hidden.
            wp.tick.SetActive(false);
            wp.key = Make("Key", wp.unlockBtn.transform);
            wp.arrow3 = Make("Arrow3", wp.unlockBtn.transform);
            wp.mark = Make("Mark", wp.unlockBtn.transform);
            wp.tipField = Make("TipField", root.transform);
            wp.tipBtn = Make("TipButton", root.transform);
            wp.yellow = new Color(1, 0.85f, 0.2f);
            wp.magenta = new Color(0.9f, 0.2f, 0.8f);
            wp.silver = new Color(0.75f, 0.75f, 0.8f);
            wp.dark = new Color(0.2f, 0.2f, 0.2f);
            wp.btnSFX = new AudioClip("Button");
            wp.coinSprite = CoinSprite;
            wp.gemSprite = GemSprite;
            Resources.Register("UI/WeaponProduct", root);
        }
    }
}
