using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays Unity's part for the game: builds the scenes and prefabs that the game loads, starts a
    /// scene and turns the player's commands into frames, touches and keys. Tests drive the same
    /// class, so a test plays a job the way a player does.
    /// </summary>
    public class Host
    {
        public const string Help =
            "tap PATH                 touch the object at PATH and let go\n" +
            "drag PATH TO-PATH|dx dy  touch PATH, move to TO-PATH (or by dx dy pixels) and let go\n" +
            "hold PATH SECONDS        touch the object at PATH, keep the finger there, then let go\n" +
            "type PATH TEXT           type TEXT into the input field at PATH\n" +
            "key escape               press the back key\n" +
            "wait SECONDS             let the game run\n" +
            "show [PATH]              the active objects (under PATH): names, texts, sprites, positions\n" +
            "pause | resume           send the app to the background and back\n" +
            "offline | online         switch the internet connection\n" +
            "dialog yes|no            press a button of the device's dialog\n" +
            "quit                     end the game\n" +
            "help                     this list";

        /// <summary>
        /// Snapshot of every writable static field of the game, taken when the first host starts.
        /// Later hosts put these values back.
        /// </summary>
        static Dictionary<FieldInfo, object> statics;

        /// <summary>Every line the game printed since the host started.</summary>
        public readonly List<string> log = new List<string>();
        /// <summary>The words after the start scene's name on the command line.</summary>
        public readonly string[] args;
        public bool quit => Engine.quitRequested;

        /// <summary>Starts the game at a scene ("Init" as the player does), with its data in dataDir.</summary>
        public Host(string dataDir, string scene = "Init", params string[] args)
        {
            this.args = args;
            // Runs before the engine starts, so the game's statics hold their first values again
            // when the start scene loads.
            ResetStatics();
            Engine.Reset(dataDir);
            // Each printed line is kept in log as well as written out. Run returns the lines added
            // since its own start index.
            Engine.output = line =>
            {
                log.Add(line);
                Console.WriteLine(line);
            };
            Application.version = "1.0.0";
            // Every host starts online. Only the offline and online commands change this
            // afterwards.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Scenes.Register(this);
            // Unity's own message for an unknown scene. In that case no scene loads and the host
            // stays empty.
            if (!Engine.scenes.ContainsKey(scene)) Debug.LogError($"Scene '{scene}' couldn't be loaded because it has not been added to the build settings.");
            else Engine.RunOnMain(() => Engine.LoadNow(scene));
        }

        /// <summary>Static fields start as a new process gives them, so each host is a fresh start of the game.</summary>
        static void ResetStatics()
        {
            // Only the game's assembly is scanned. Open generic types are skipped because their
            // static fields can't be read without type arguments. Constants and readonly statics
            // are left as they are, so a collection held in a readonly static keeps what earlier
            // hosts put in it.
            var fields = typeof(Com.ValvaNex.Kidmath.Main.App).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            // On the first call there is nothing to restore yet: the values are only recorded.
            if (statics == null)
            {
                statics = new Dictionary<FieldInfo, object>();
                foreach (FieldInfo f in fields) statics[f] = f.GetValue(null);
                return;
            }
            foreach (var pair in statics)
            {
                object v = pair.Value;
                // The snapshot holds the same collection the game went on filling, so a new empty
                // one of the same type takes its place. Its type needs a parameterless
                // constructor. Arrays are excluded and keep the recorded instance.
                if (v is ICollection && !(v is Array)) v = Activator.CreateInstance(v.GetType());
                pair.Key.SetValue(null, v);
            }
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Run(string line)
        {
            // Marks where this command's output starts in log.
            int start = log.Count;
            // Empty entries are dropped, so "tap  A" is the same as "tap A". A blank line prints
            // nothing and returns "".
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            try
            {
                // Only the command word is case-insensitive. The whole trimmed line goes along so
                // that type can keep the spaces in its text.
                Execute(words[0].ToLowerInvariant(), words.Skip(1).ToArray(), line.Trim());
            }
            catch (HostError e)
            {
                // Only command errors become an "error:" line. Any other exception reaches the
                // caller.
                Print("error: " + e.Message);
            }
            return string.Join("\n", log.Skip(start));
        }

        void Execute(string command, string[] a, string line)
        {
            switch (command)
            {
                // All the words are joined back, so a path with spaces such as "Fish Group" works
                // here.
                case "tap": Tap(a.Length > 0 ? string.Join(" ", a) : throw new HostError("tap PATH")); break;
                case "drag":
                    // Two words mean a target path, three mean a pixel offset. Paths with spaces
                    // can't be used with drag.
                    if (a.Length == 2) Drag(a[0], a[1]);
                    else if (a.Length == 3) Drag(a[0], Number(a[1]), Number(a[2]));
                    else throw new HostError("drag PATH TO-PATH | drag PATH dx dy");
                    break;
                // The throw is part of the first argument, so a wrong count fails before a[1] is
                // read.
                case "hold": Hold(a.Length == 2 ? a[0] : throw new HostError("hold PATH SECONDS"), Number(a[1])); break;
                case "type":
                    if (a.Length < 1) throw new HostError("type PATH TEXT");
                    // The text is everything after the path, spaces included: "type Name Tom Lee"
                    // types "Tom Lee". With no text the field gets "". The path must be a single
                    // word.
                    Type(a[0], line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries).Skip(2).FirstOrDefault() ?? "");
                    break;
                case "key":
                    if (a.Length != 1 || a[0].ToLowerInvariant() != "escape") throw new HostError("key escape");
                    // Only the release of the key is simulated.
                    Input.SimulateKeyUp(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "wait": Wait(a.Length == 1 ? Number(a[0]) : throw new HostError("wait SECONDS")); break;
                case "show": Print(Show(a.Length > 0 ? a[0] : null)); break;
                // Pause runs no frame. Resume runs one so the game handles the return before the
                // next command.
                case "pause": Engine.Pause(true); break;
                case "resume": Engine.Pause(false); Engine.Frame(); break;
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "dialog":
                    if (a.Length != 1 || a[0] != "yes" && a[0] != "no") throw new HostError("dialog yes|no");
                    // Queued for the main loop like the game's own work. The frame that follows
                    // lets the game react to the button.
                    Engine.RunOnMain(() => AndroidJavaObject.PressDialogButton(a[0] == "yes"));
                    Engine.Frame();
                    break;
                case "quit": Engine.Quit(); break;
                case "help": Print(Help); break;
                default: throw new HostError($"unknown command '{command}' (help lists them)");
            }
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same on every machine. Anything else is a command
        /// error.
        /// </summary>
        static float Number(string s) =>
            float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new HostError($"not a number: {s}");

        void Print(string text) => Engine.output(text);

        public void Wait(float seconds) => Engine.Run(seconds);

        /// <summary>The active object at PATH (its name, or the end of its path of names).</summary>
        public GameObject Find(string path) => GameObject.Find(path) ?? throw new HostError($"no active object '{path}'");

        /// <summary>Where the object is on the screen: the centre of its rect, collider or position.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 world;
            // TransformPoint of the rect's centre accounts for the pivot. With pivot (0.5, 1) and
            // height 150 the centre is 75 below the pivot.
            if (go.transform is RectTransform r) world = r.TransformPoint(r.rect.center);
            else if (go.GetComponent<Collider2D>() is Collider2D c2) world = c2.bounds.center;
            else if (go.GetComponent<Collider>() is Collider c) world = c.bounds.center;
            else world = go.transform.position;
            // Always measured through the main camera.
            return Camera.WorldToScreen(Camera.main, world);
        }

        public void Tap(string path)
        {
            Vector2 p = ScreenPoint(Find(path));
            // Down and up come in separate frames at the same point, so the game sees the touch
            // begin before it ends.
            Input.SimulateTouch(TouchPhase.Began, p);
            Engine.Frame();
            Input.SimulateTouch(TouchPhase.Ended, p);
            Engine.Frame();
        }

        public void Hold(string path, float seconds)
        {
            Vector2 p = ScreenPoint(Find(path));
            Input.SimulateTouch(TouchPhase.Began, p);
            // The finger stays down for the whole wait, with no Moved touches in between.
            Wait(seconds);
            Input.SimulateTouch(TouchPhase.Ended, p);
            Engine.Frame();
        }

        public void Drag(string path, string toPath) => Drag(ScreenPoint(Find(path)), ScreenPoint(Find(toPath)));

        public void Drag(string path, float dx, float dy)
        {
            Vector2 from = ScreenPoint(Find(path));
            Drag(from, from + new Vector2(dx, dy));
        }

        /// <summary>Down, twenty frames of moves, then up.</summary>
        public void Drag(Vector2 from, Vector2 to)
        {
            Input.SimulateTouch(TouchPhase.Began, from);
            Engine.Frame();
            // i / 20 runs from 0.05 to 1, so the last move lands exactly on to. A drag of dx 100
            // moves 5 pixels a frame, and the whole drag takes 22 frames.
            for (int i = 1; i <= 20; i++)
            {
                Input.SimulateTouch(TouchPhase.Moved, Vector2.Lerp(from, to, i / 20f));
                Engine.Frame();
            }
            Input.SimulateTouch(TouchPhase.Ended, to);
            Engine.Frame();
        }

        public void Type(string path, string text)
        {
            InputField field = Find(path).GetComponent<InputField>() ?? throw new HostError($"'{path}' is not an input field");
            // Sets the text and raises onEndEdit with it, as when the player finishes typing.
            Engine.RunOnMain(() =>
            {
                field.text = text;
                field.onEndEdit?.Invoke(text);
            });
            Engine.Frame();
        }

        /// <summary>The active objects as text: one line each, indented under its parent.</summary>
        public string Show(string path = null)
        {
            var sb = new StringBuilder();
            // Without a path every root is listed. With one, only that active object and what lies
            // under it.
            IEnumerable<GameObject> roots = path == null ? Engine.Roots() : new[] { Find(path) };
            foreach (GameObject go in roots) Show(sb, go, 0);
            // Drops the newline after the last object.
            return sb.ToString().TrimEnd('\n');
        }

        static void Show(StringBuilder sb, GameObject go, int depth)
        {
            // An inactive object is left out together with everything under it.
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            Vector2 p = ScreenPoint(go);
            // Positions are rounded to whole pixels, with invariant formatting.
            sb.Append(FormattableString.Invariant($" @({p.x:0},{p.y:0})"));
            foreach (Component c in go.GetComponents<Component>()) Describe(sb, c);
            // A zero scale draws nothing (a closed popup), so its children are left out.
            bool hidden = go.transform.localScale.x == 0 || go.transform.localScale.y == 0;
            sb.Append(hidden ? " scale 0\n" : "\n");
            if (!hidden) foreach (Transform child in go.transform) Show(sb, child.gameObject, depth + 1);
        }

        static void Describe(StringBuilder sb, Component c)
        {
            // The first matching case wins. Toggle and InputField are Selectables too, so they
            // show their state but never "[disabled]".
            switch (c)
            {
                case Text t: sb.Append($" \"{t.text}\""); break;
                case InputField f: sb.Append($" [input \"{f.text}\"]"); break;
                case Image i:
                    if (i.sprite != null) sb.Append($" [{i.sprite.name}]");
                    // Alpha is shown only below 1, with at most two decimals.
                    if (i.color.a < 1) sb.Append(FormattableString.Invariant($" alpha {i.color.a:0.##}"));
                    break;
                case SpriteRenderer s:
                    if (s.sprite != null) sb.Append($" [{s.sprite.name}]");
                    if (s.color.a < 1) sb.Append(FormattableString.Invariant($" alpha {s.color.a:0.##}"));
                    break;
                case Toggle g: sb.Append(g.isOn ? " [on]" : " [off]"); break;
                case Selectable s when !s.interactable: sb.Append(" [disabled]"); break;
                case CanvasGroup g when g.alpha < 1: sb.Append(FormattableString.Invariant($" alpha {g.alpha:0.##}")); break;
                case Spine.Unity.SkeletonAnimation a:
                    Animation(sb, a.AnimationState);
                    // The skin is named only when it differs from the skin the skeleton started
                    // with.
                    if (a.skeleton.Skin != null && a.skeleton.Skin.Name != a.initialSkinName) sb.Append($" skin {a.skeleton.Skin.Name}");
                    break;
                case Spine.Unity.SkeletonGraphic a: Animation(sb, a.AnimationState); break;
            }
        }

        static void Animation(StringBuilder sb, Spine.AnimationState state)
        {
            // Only track 0 is reported. A missing state or an empty track adds nothing.
            var current = state?.GetCurrent(0);
            if (current != null) sb.Append($" <{current.Animation.Name}>");
        }

        /// <summary>
        /// A mistake in the player's command. Run prints it instead of throwing.
        /// </summary>
        class HostError : Exception
        {
            public HostError(string message) : base(message) { }
        }
    }
}
