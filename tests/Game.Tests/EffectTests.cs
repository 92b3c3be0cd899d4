/*
 * Tests the small effect components one at a time. Each test builds bare GameObjects, sets the
 * component's public fields, advances EngineLoop and then checks the visible result: destruction,
 * played sounds, colors, sprites, velocities, transforms, particle state, ray hits or trigger
 * callbacks. xUnit creates a new class instance for every test, so the constructor boots a fresh
 * host each time. Add<T> is the shared builder for those objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EffectTests : GameTest
    {
        /// <summary>
        /// xUnit creates a new instance per test method, so each test runs on a freshly booted
        /// host.
        /// </summary>
        public EffectTests() => Boot();

        /// <summary>
        /// SetParent with worldPositionStays false keeps the new object's local zero, so a child
        /// starts at its parent's position.
        /// </summary>
        static T Add<T>(string name = "Item", Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void AutodestroyByTimerOrWhenItsChildrenHaveGone()
        {
            var timed = Add<Autodestroy>();
            timed.second = 0.5f;
            var holder = Add<Autodestroy>("Holder");
            holder.isDestructWhenNoChild = true;
            var child = new GameObject("Child");
            child.transform.SetParent(holder.transform);
            // At 0.3 s the 0.5 s timer has not run out and the holder still has a child; 0.3 s
            // after the child is destroyed, both objects are gone.
            EngineLoop.Run(0.3f);
            Assert.True(timed && holder);
            Object.Destroy(child);
            EngineLoop.Run(0.3f);
            Assert.False(timed);
            Assert.False(holder);
        }

        [Fact]
        public void AudioClipPlayerPlaysOnTheMainSFXSource()
        {
            var player = Add<AudioClipPlayer>();
            player.isMainSFXOP = true;
            player.clips = new[] { new AudioClip("a"), new AudioClip("b") };
            EngineLoop.Step();
            player.PlayClipIndexOneShot(1);
            // [^1] reads the last clip recorded on the main SFX source, which must be the one at
            // index 1.
            Assert.Equal("b", GlobalManager.instance.SFXSource.played[^1].name);
        }

        [Fact]
        public void ColorRandomTakesTheCatalogFirstElseTheRange()
        {
            var fromCatalog = Add<SpriteRenderer>("A").gameObject.AddComponent<ColorRandom>();
            // With both flags set, the catalog wins. The value range reads the quaternion's x, y,
            // z, w as r, g, b, a, so red falls between 0.2 and 0.3 while blue, equal at both ends,
            // is exactly 0.6.
            fromCatalog.isWithCatalog = fromCatalog.isWithValue = true;
            fromCatalog.colorCatalog = new[] { Color.red };
            var fromValue = Add<SpriteRenderer>("B").gameObject.AddComponent<ColorRandom>();
            fromValue.isWithValue = true;
            fromValue.fromNormalRGBA = new Quaternion(0.2f, 0.4f, 0.6f, 1);
            fromValue.toNormalRGBA = new Quaternion(0.3f, 0.4f, 0.6f, 1);
            EngineLoop.Step();
            Assert.Equal(Color.red, fromCatalog.GetComponent<SpriteRenderer>().color);
            var c = fromValue.GetComponent<SpriteRenderer>().color;
            Assert.InRange(c.r, 0.2f, 0.3f);
            Assert.Equal(0.6f, c.b, 4);
        }

        [Fact]
        public void FaceDisplayFollowsTheCreaturesHP()
        {
            var creature = Add<Creature>("Creature");
            creature.maxHP = 20;
            var face = Add<SpriteRenderer>("Face", creature.transform).gameObject.AddComponent<FaceDisplay>();
            face.commonSprite = new Sprite("common");
            face.injuredSprite = new Sprite("injured");
            face.deadSprite = new Sprite("dead");
            var sr = face.GetComponent<SpriteRenderer>();
            // At 10 of 20 HP the face shows the injured sprite right away, returns to common after
            // 0.6 s, and shows dead at 0 HP.
            EngineLoop.Run(0.1f);
            creature.currHP = 10;
            EngineLoop.Step();
            Assert.Equal("injured", sr.sprite.name);
            EngineLoop.Run(0.6f);
            Assert.Equal("common", sr.sprite.name);
            creature.currHP = 0;
            EngineLoop.Step();
            Assert.Equal("dead", sr.sprite.name);
        }

        [Fact]
        public void FadeOutClearsTheTextAfterItsDelayThenDestroys()
        {
            var text = Add<Text>();
            var fade = text.gameObject.AddComponent<FadeOut>();
            fade.delay = 0.2f;
            fade.duration = 0.5f;
            fade.destoryWhenAlpha0 = true;
            // Alpha is untouched during the 0.2 s delay. At 0.5 s the fade is 0.3 s into its 0.5
            // s, so alpha is between 0.1 and 0.9. By 1.0 s it has finished and destoryWhenAlpha0
            // has destroyed the object.
            EngineLoop.Run(0.15f);
            Assert.Equal(1f, text.color.a);
            EngineLoop.Run(0.35f);
            Assert.InRange(text.color.a, 0.1f, 0.9f);
            EngineLoop.Run(0.5f);
            Assert.False(text);
        }

        [Fact]
        public void ForceBoosterPushesTheBodyOnStart()
        {
            var rb = Add<Rigidbody2D>();
            rb.gravityScale = 0;
            var boost = rb.gameObject.AddComponent<ForceBooster>();
            // A force of (50, 100) on start gives velocity (1, 2). After SetFixedUpForce(50),
            // Boost raises only y, by 1, to give (1, 3).
            boost.fixedForceValue = new Vector3(50, 100, 0);
            EngineLoop.Step();
            Assert.Equal(new Vector2(1, 2), rb.velocity);
            boost.SetFixedUpForce(50);
            boost.Boost();
            Assert.Equal(new Vector2(1, 3), rb.velocity);
        }

        [Fact]
        public void ItemCreatorSpawnsAtItsLocalPointAndDestroysItself()
        {
            var creator = Add<ItemCreator>();
            creator.targets = new[] { Resources.Load<GameObject>("Items/Sprout") };
            creator.transform.position = new Vector3(1, 1, 0);
            creator.position = new Vector3(1, 2, 0);
            var animator = creator.gameObject.AddComponent<Animator>();
            // The animator event at 0.1 s calls CreateTargetAndDestroySelf, which places the
            // Sprout at the creator's position plus position: (1, 1) + (1, 2) = (2, 3).
            animator.SetClip("Pop", new AnimatorEvent(0.1f, "CreateTargetAndDestroySelf", 0));
            animator.SetTrigger("Pop");
            EngineLoop.Run(0.2f);
            Assert.False(creator);
            var sprout = Host.Commands.Find("Sprout(Clone)");
            Assert.Equal(new Vector3(2, 3, 0), sprout.transform.position);
        }

        [Fact]
        public void ItemSwitchShowsOneItemAndTimedSwitchesReturnToTheFirst()
        {
            var sw = Add<ItemSwitch>();
            sw.items = new[] { new GameObject("0"), new GameObject("1"), new GameObject("2") };
            // SwitchItemImmediately shows only the given item. A one-second switch requested
            // during a half-second one leaves item 2 showing, and 0.6 s later every item falls
            // back to item 0. In the second run, an immediate switch in between lets the
            // one-second request show item 2.
            sw.SwitchItemImmediately(1);
            Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(sw.items, i => i.activeSelf));
            sw.StartStateForHalfSec(2);
            sw.StartStateForOneSec(1);
            Assert.True(sw.items[2].activeSelf);
            EngineLoop.Run(0.6f);
            Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(sw.items, i => i.activeSelf));

            sw.StartStateForHalfSec(2);
            sw.SwitchItemImmediately(1);
            sw.StartStateForOneSec(2);
            Assert.True(sw.items[2].activeSelf);
        }

        [Fact]
        public void ParticlePlayerPlaysRestartsAndCreatesAtThePoint()
        {
            var pp = Add<ParticlePlayer>();
            var held = Add<ParticleSystem>("Held");
            held.playOnAwake = false;
            held.gameObject.SetActive(false);
            pp.samples = new[] { held, Resources.Load<ParticleSystem>("VFX/Hit") };
            // EnableGobjWithIdx activates the inactive sample, and play or restart leaves it
            // playing. CreateFxInWorldPoint(1) creates the loaded Hit prefab at the point set just
            // before.
            pp.EnableGobjWithIdx(0);
            Assert.True(held.gameObject.activeSelf);
            pp.PlayVFXWithIdx(0);
            Assert.True(held.isPlaying);
            pp.RestartSample(0);
            Assert.True(held.isPlaying);
            pp.SetWorldPoint(new Vector3(1, 2, 0));
            pp.CreateFxInWorldPoint(1);
            Assert.Equal(new Vector3(1, 2, 0), Host.Commands.Find("Hit(Clone)").transform.position);
        }

        [Fact]
        public void RayCasterSeesOnlyItsLayerWithinRange()
        {
            var caster = Add<RayCaster>();
            // With the offset rate at 0, the caster sees a blocking-layer wall at x = -3, loses it
            // on layer 0, and does not see it on the right layer at x = -8, beyond its range.
            caster.detectRangeOffsetRate = 0;
            var wall = Add<BoxCollider2D>("Wall");
            wall.gameObject.layer = Host.Prefabs.BlockingLayer;
            wall.transform.position = new Vector3(-3, 0, 0);
            EngineLoop.Run(0.05f);
            Assert.True(caster.isCasting);
            Assert.Equal(wall, caster.castCollider2D);
            wall.gameObject.layer = 0;
            EngineLoop.Step();
            Assert.False(caster.isCasting);
            wall.gameObject.layer = Host.Prefabs.BlockingLayer;
            wall.transform.position = new Vector3(-8, 0, 0);
            EngineLoop.Step();
            Assert.False(caster.isCasting);
        }

        /// <summary>
        /// Gives the signed angle in degrees from world +x to the object's right axis,
        /// counter-clockwise positive.
        /// </summary>
        static float Angle(Transform t) => Vector2.SignedAngle(new Vector2(1, 0), t.right);

        [Fact]
        public void TweensFollowTheirCurves()
        {
            var rot = Add<RotationTween>();
            rot.to = new Vector3(0, 0, 90);
            rot.duration = 1;
            var scale = Add<ScaleTween>();
            scale.to = new Vector3(2, 2, 2);
            scale.duration = 1;
            // Halfway through 1 s tweens, the rotation is 40 to 50 of 90 degrees and the scale is
            // 1.4 to 1.6 on its way from 1 to 2.
            EngineLoop.Run(0.5f);
            Assert.InRange(Angle(rot.transform), 40f, 50f);
            Assert.InRange(scale.transform.localScale.x, 1.4f, 1.6f);
        }

        [Fact]
        public void RotatorTurnsEachFrameOrFacesItsVelocity()
        {
            var spin = Add<Rotator>();
            spin.fixedRotateValue = new Vector3(0, 0, 60);
            var arrow = Add<Rigidbody2D>("Arrow");
            arrow.gravityScale = 0;
            arrow.velocity = new Vector2(0, 5);
            arrow.gameObject.AddComponent<Rotator>().isForwardOrientated2D = true;
            // 60 degrees per second for 0.5 s gives about 30. The arrow moving at (0, 5) faces +y,
            // 90 degrees. With timeScale at 0 the spinner stays where it is.
            EngineLoop.Run(0.5f);
            Assert.InRange(Angle(spin.transform), 28f, 32f);
            Assert.Equal(90f, Angle(arrow.transform), 1);
            Time.timeScale = 0;
            EngineLoop.Run(0.5f);
            Assert.InRange(Angle(spin.transform), 28f, 32f);
        }

        [Fact]
        public void SceneFadingClearsItsImage()
        {
            var fading = Add<SceneFading>();
            fading.image = fading.gameObject.AddComponent<Image>();
            fading.direction = 1;
            // With direction 1, the image alpha after 0.5 s sits between 0.55 and 0.65.
            EngineLoop.Run(0.5f);
            Assert.InRange(fading.image.color.a, 0.55f, 0.65f);
        }

        [Fact]
        public void ScaleRandomKeepsTheAspectWhenConsistent()
        {
            var sr = Add<ScaleRandom>();
            // In consistent mode one random value from 1.5 to 2.5 is used for both x and y, and
            // the z scale is normalised to 1.
            sr.isXYConsistent = sr.isNormalizeZ = true;
            sr.fromToXY = new Vector2(1.5f, 2.5f);
            EngineLoop.Step();
            var s = sr.transform.localScale;
            Assert.InRange(s.x, 1.5f, 2.5f);
            Assert.Equal(s.x, s.y);
            Assert.Equal(1f, s.z);
        }

        [Fact]
        public void SpritesFaderFadesAlphaOnlyBothWays()
        {
            var fader = Add<SpritesFader>();
            var sr = fader.gameObject.AddComponent<SpriteRenderer>();
            sr.color = Color.red;
            fader.targets = new[] { sr };
            fader.duration = 0.5f;
            // Only alpha changes: red fades to (1, 0, 0, 0) and back to full red. isFading is true
            // during the fade and false once it is done.
            fader.StartFadeOut();
            EngineLoop.Run(0.6f);
            Assert.Equal(new Color(1, 0, 0, 0), sr.color);
            fader.StartFadeIn();
            Assert.True(fader.isFading);
            EngineLoop.Run(0.6f);
            Assert.Equal(Color.red, sr.color);
            Assert.False(fader.isFading);
        }

        [Fact]
        public void SpritesRandomPicksOneOfItsSamples()
        {
            var sr = Add<SpriteRenderer>();
            var random = sr.gameObject.AddComponent<SpritesRandom>();
            random.targetRenderer = sr;
            random.samples = new[] { new Sprite("a"), new Sprite("b") };
            EngineLoop.Step();
            Assert.Contains(sr.sprite, random.samples);
        }

        [Fact]
        public void TriggerDestroyerRemovesOnlyItsTags()
        {
            var zone = Add<BoxCollider2D>("Zone");
            zone.isTrigger = true;
            // The 4 by 1 trigger at the origin covers x from -2 to 2, so both bodies, starting at
            // y = 1 at x = -1 and x = 1, fall into it; only the one tagged Ammo is destroyed.
            zone.size = new Vector2(4, 1);
            zone.gameObject.AddComponent<TriggerDestroyer>().targetTags = new[] { "Ammo" };
            GameObject Faller(string tag, float x)
            {
                var go = Add<CircleCollider2D>(tag).gameObject;
                go.tag = tag;
                go.AddComponent<Rigidbody2D>();
                go.transform.position = new Vector3(x, 1, 0);
                return go;
            }
            var ammo = Faller("Ammo", -1);
            var other = Faller("Untagged", 1);
            EngineLoop.Run(0.5f);
            Assert.False(ammo);
            Assert.True(other);
        }

        /// <summary>
        /// Enter and exit record the collider's name, while stay is added only once, so the list is
        /// the same however many frames the ball stays inside.
        /// </summary>
        class Receiver : MonoBehaviour, IOnTriggerEnterReceive2D, IOnTriggerStayReceive2D, IOnTriggerExitReceive2D
        {
            public List<string> got = new List<string>();
            public void OTEnterReceive2D(Collider2D other) => got.Add("enter " + other.name);
            public void OTStayReceive2D(Collider2D other) { if (!got.Contains("stay")) got.Add("stay"); }
            public void OTExitReceive2D(Collider2D other) => got.Add("exit " + other.name);
        }

        [Fact]
        public void TriggerNotifierForwardsEnterStayAndExit()
        {
            var receiver = Add<Receiver>("Receiver");
            var sensor = Add<BoxCollider2D>("Sensor");
            sensor.isTrigger = true;
            sensor.gameObject.AddComponent<TriggerNotifier2D>().Receiver = receiver.gameObject;
            var ball = Add<CircleCollider2D>("Ball");
            var rb = ball.gameObject.AddComponent<Rigidbody2D>();
            rb.gravityScale = 0;
            // Starting at x = -2 at 8 units per second, the ball moves 4.8 units in 0.6 s, enough
            // to enter, cross and leave the sensor.
            ball.transform.position = new Vector3(-2, 0, 0);
            rb.velocity = new Vector2(8, 0);
            EngineLoop.Run(0.6f);
            Assert.Equal(new[] { "enter Ball", "stay", "exit Ball" }, receiver.got);
        }

        [Fact]
        public void UnparentHandlerFreesTargetsAndStopsTheirParticles()
        {
            var handler = Add<UnparentHandler>();
            handler.transform.position = new Vector3(3, 0, 0);
            var trail = Add<ParticleSystem>("Trail", handler.transform);
            handler.targets = new[] { trail.gameObject };
            handler.stopParticleEmission = true;
            EngineLoop.Step();
            // The trail is detached but keeps its world position (3, 0, 0), the handler is gone
            // one step later, and the trail's particles are stopped with looping turned off.
            handler.UnparentAndDestroySelf();
            EngineLoop.Step();
            Assert.False(handler);
            Assert.True(trail);
            Assert.Null(trail.transform.parent);
            Assert.Equal(new Vector3(3, 0, 0), trail.transform.position);
            Assert.False(trail.isPlaying);
            Assert.False(trail.main.loop);
        }
    }
}
