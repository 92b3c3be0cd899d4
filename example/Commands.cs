/*
 * Turns typed text lines into simulated player input and editor actions against the running game.
 * Execute splits a line into tokens and dispatches to one static method. Touch commands build
 * Touch records and hand them to Input one frame at a time, stepping EngineLoop between frames.
 * Name-based commands look up active live objects with Find and then call their buttons, sliders,
 * context-menu methods or fields directly. Of the commands that change state, Menu and Set do not
 * step the loop afterwards, so their effects show only after a later step.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The typed commands: each drives the game as a player, the inspector or the editor's menu would.
    /// </summary>
    public static class Commands
    {
        /// <summary>World units per screen pixel: the camera shows ten units of height.</summary>
        static float PixelsPerUnit => Screen.height / 10f;

        /// <summary>
        /// Parses with the invariant culture, so the decimal separator is always '.' whatever the
        /// machine's locale; malformed text throws FormatException.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Runs one command line; false once it has no meaning.</summary>
        public static bool Execute(string line)
        {
            // Everything from the first '#' on is a comment, so a line that is blank or only a
            // comment reaches the empty check below and counts as success.
            var hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // runs of spaces or tabs between tokens are allowed.
            var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return true;
            // Arguments are read by position without a count check, so each command needs its full
            // argument list; extra tokens are ignored except by swipe and set.
            switch (a[0])
            {
                case "run": EngineLoop.Run(F(a[1])); return true;
                case "tap": Tap(new Vector2(F(a[1]), F(a[2]))); return true;
                // Tokens after the command are read as x,y pairs: "swipe 0 0 100 0" gives two
                // points, and an odd trailing token is dropped by the integer division.
                case "swipe": Swipe(Enumerable.Range(0, (a.Length - 1) / 2).Select(i => new Vector2(F(a[1 + 2 * i]), F(a[2 + 2 * i]))).ToArray()); return true;
                case "swipe2": Swipe2(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), new Vector2(F(a[5]), F(a[6])), new Vector2(F(a[7]), F(a[8]))); return true;
                // Key names are matched to KeyCode members ignoring case, so "space" and "Space"
                // both work.
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); return true;
                // The optional third token picks the nth active object with that name, counting
                // from 1.
                case "click": return Click(a[1], a.Length > 2 ? int.Parse(a[2]) : 1);
                case "slide": return Slide(a[1], F(a[2]));
                case "menu": return Menu(a[1], a[2]);
                // Everything after the field token is rejoined with single spaces, so a value may
                // contain spaces but not runs of them.
                case "set": return Set(a[1], a[2], string.Join(" ", a.Skip(3)));
                case "show": Console.WriteLine(Show()); return true;
            }
            Console.WriteLine("Unknown command: " + a[0]);
            return false;
        }

        static Touch T(int id, Vector2 p, Vector2 delta, TouchPhase phase) => new Touch { fingerId = id, position = p, deltaPosition = delta, phase = phase };

        /// <summary>
        /// Each call installs the given touches as the whole touch state and then steps once; with
        /// no arguments, no finger is down for that frame.
        /// </summary>
        static void Frame(params Touch[] touches)
        {
            Input.SetTouches(touches);
            EngineLoop.Step();
        }

        /// <summary>One finger down and up; on release the event system clicks what lies under it.</summary>
        public static void Tap(Vector2 p)
        {
            Frame(T(0, p, Vector2.zero, TouchPhase.Began));
            // The release is installed without stepping, so the hit test below runs between the
            // Began frame and the frame that sees Ended.
            Input.SetTouches(T(0, p, Vector2.zero, TouchPhase.Ended));
            // Converts the pixel to world units measured from the screen centre. On a
            // 1080-pixel-high screen PixelsPerUnit is 108, so a tap 108 pixels right of centre
            // lands at world x = 1.
            var world = (p - new Vector2(Screen.width / 2f, Screen.height / 2f)) / PixelsPerUnit;
            // The list is copied first because a click handler may create or destroy objects while
            // the loop runs; every overlapping handler is called, not only the topmost.
            foreach (var go in EngineLoop.LiveObjects.Where(o => o.activeInHierarchy).ToList())
                if (go.GetComponent<IPointerClickHandler>() is IPointerClickHandler h && go.GetComponent<Collider2D>() is Collider2D c && c.OverlapPoint(world))
                    h.OnPointerClick(new PointerEventData { position = p });
            // This step processes the Ended touch, and the empty frame after it clears the finger.
            EngineLoop.Step();
            Frame();
        }

        /// <summary>Moves in steps of at most 40 pixels a frame.</summary>
        static Vector2[] Path(Vector2[] points)
        {
            // points must hold at least one element; the first point is kept as is, and each later
            // one adds its interpolated steps.
            var path = new System.Collections.Generic.List<Vector2> { points[0] };
            for (int i = 1; i < points.Length; i++)
            {
                // Example: a 100-pixel segment needs ceil(2.5) = 3 steps, landing at 33.3, 66.7
                // and 100. A zero-length segment still gets one step, which repeats its point.
                int steps = Math.Max(1, (int)Math.Ceiling((points[i] - points[i - 1]).magnitude / 40f));
                for (int s = 1; s <= steps; s++) path.Add(Vector2.Lerp(points[i - 1], points[i], s / (float)steps));
            }
            return path.ToArray();
        }

        public static void Swipe(params Vector2[] points)
        {
            var path = Path(points);
            Frame(T(0, path[0], Vector2.zero, TouchPhase.Began));
            // Each Moved touch carries the offset from the previous path point as its delta; a
            // single-point swipe goes straight from Began to Ended.
            for (int i = 1; i < path.Length; i++) Frame(T(0, path[i], path[i] - path[i - 1], TouchPhase.Moved));
            Frame(T(0, path[path.Length - 1], Vector2.zero, TouchPhase.Ended));
            Frame();
        }

        public static void Swipe2(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
        {
            // Both fingers share one step count, taken from the longer of the two moves, so they
            // start and finish together; the shorter finger simply moves less each frame.
            int steps = Math.Max(1, (int)Math.Ceiling(Math.Max((a2 - a1).magnitude, (b2 - b1).magnitude) / 40f));
            Frame(T(0, a1, Vector2.zero, TouchPhase.Began), T(1, b1, Vector2.zero, TouchPhase.Began));
            for (int s = 1; s <= steps; s++)
            {
                float t0 = (s - 1) / (float)steps, t1 = s / (float)steps;
                // The delta is the whole move scaled by one step's fraction, which matches the
                // difference between consecutive lerped positions.
                Frame(T(0, Vector2.Lerp(a1, a2, t1), (a2 - a1) * (t1 - t0), TouchPhase.Moved),
                      T(1, Vector2.Lerp(b1, b2, t1), (b2 - b1) * (t1 - t0), TouchPhase.Moved));
            }
            Frame(T(0, a2, Vector2.zero, TouchPhase.Ended), T(1, b2, Vector2.zero, TouchPhase.Ended));
            Frame();
        }

        public static void Key(KeyCode key)
        {
            // The key is held for exactly one step and released on the next.
            Input.SetKey(key, true);
            EngineLoop.Step();
            Input.SetKey(key, false);
            EngineLoop.Step();
        }

        /// <summary>
        /// Skip with nth below 1 skips nothing, so 0 or a negative value behaves like 1; the result
        /// is null when fewer than nth active objects share the name.
        /// </summary>
        public static GameObject Find(string name, int nth = 1)
            => EngineLoop.LiveObjects.Where(o => o.activeInHierarchy && o.name == name).Skip(nth - 1).FirstOrDefault();

        static bool Missing(string what)
        {
            Console.WriteLine("Not found: " + what);
            return false;
        }

        public static bool Click(string name, int nth = 1)
        {
            var go = Find(name, nth);
            if (go == null) return Missing(name);
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                // A Button that is not interactable is left alone, yet the loop still steps and
                // the command still reports success.
                if (button.interactable) button.onClick.Invoke();
            }
            else go.GetComponent<IPointerClickHandler>()?.OnPointerClick(new PointerEventData());
            EngineLoop.Step();
            return true;
        }

        public static bool Slide(string name, float value)
        {
            var slider = Find(name)?.GetComponent<Slider>();
            // Only the first active object of that name is searched, and a found object lacking a
            // Slider is reported the same way as a missing one.
            if (slider == null) return Missing(name);
            slider.value = value;
            EngineLoop.Step();
            return true;
        }

        /// <summary>A [ContextMenu] item of a scene object, or of the asset at a Resources path.</summary>
        public static bool Menu(string name, string item)
        {
            // Matches the exact menu item string of a [ContextMenu] attribute; methods without the
            // attribute yield null and never match.
            bool HasItem(MethodInfo m) => m.GetCustomAttribute<ContextMenu>()?.menuItem == item;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var go = Find(name);
            // Scene objects come first: the first component on the named object whose type has the
            // item is used.
            object target = go?.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethods(all).Any(HasItem));
            if (target == null)
                target = typeof(GlobalManager).Assembly.GetTypes()
                    .Where(t => typeof(ScriptableObject).IsAssignableFrom(t) && t.GetMethods(all).Any(HasItem))
                    .Select(t => (object)Resources.Load(name, t)).FirstOrDefault(o => o != null);
            if (target == null) return Missing(name + " " + item);
            // Invoked with no arguments, so the menu method must take no parameters.
            target.GetType().GetMethods(all).First(HasItem).Invoke(target, null);
            return true;
        }

        /// <summary>Sets COMPONENT.FIELD on the object named NAME as the inspector would.</summary>
        public static bool Set(string name, string componentField, string value)
        {
            // The token needs a dot: the part before the first dot is the component's short type
            // name and the rest is the field name, as in "Enemy.maxHP".
            var dot = componentField.IndexOf('.');
            var component = Find(name)?.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == componentField.Substring(0, dot));
            var field = component?.GetType().GetField(componentField.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null) return Missing(name + " " + componentField);
            var t = field.FieldType;
            // Enums parse by member name, case-sensitively; other types are converted from text
            // with the invariant culture, so "2.5" becomes a float 2.5. Only fields are reached,
            // not properties.
            field.SetValue(component, t.IsEnum ? Enum.Parse(t, value) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>One line of state: the menu's figures, and in a level its wave, field and player.</summary>
        public static string Show()
        {
            var pd = GlobalManager.pData;
            // The notice is GlobalManager's message text, or empty when no GlobalManager instance
            // exists.
            var s = string.Format(CultureInfo.InvariantCulture, "scene={0} coins={1} gems={2} highest={3} played={4:F1}s notice=\"{5}\"",
                SceneManager.GetActiveScene().name, pd.coinAmt, pd.gemAmt, pd.highestLimitedLevel, pd.playedTime,
                GlobalManager.instance ? GlobalManager.instance.messageTxt.text : "");
            var lm = LevelManager.Instance;
            // The level part is added only while a LevelManager instance exists; enemies counts
            // the direct children of the spawner's field transform.
            if (lm)
                s += string.Format(CultureInfo.InvariantCulture, " wave={0}/{1} enemies={2} hp={3:F0} mp={4:F0} skill={5}",
                    lm.wave, lm.maxWave, lm.spawner.field.childCount, lm.player.currHP, lm.player.currMP, lm.player.skillHandler.currentSkillName);
            return s;
        }
    }
}
