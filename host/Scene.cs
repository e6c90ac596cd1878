using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game's scene, built from its classes (the scene itself is not written): a root for each
    /// scene-level component with the values of Scene.json, placeholders for their fields, windows inactive; then the player's
    /// commands between frames at 30 a second. The host's loop and the tests both drive it.
    /// </summary>
    public static class Scene
    {
        private static readonly Assembly s_Game = typeof(BaseUI).Assembly;

        /// <summary>Set by `quit`, the end of input or the game's Application.Quit: the scene had
        /// OnApplicationPause(true) and OnApplicationQuit.</summary>
        public static bool Ended { get; private set; }

        /// <summary>Unloads any earlier scene (and the engine's state), builds a fresh one and runs its first frame.</summary>
        public static void Load()
        {
            EngineLoop.Unload();
            Ended = false;
            EngineLoop.StartsInactive = IsWindow;
            var types = new List<Type> { typeof(EventSystem) };
            types.AddRange(s_Game.GetTypes().Where(IsSceneLevel).OrderBy(t => t.Name, StringComparer.Ordinal));
            s_Settings ??= JObject.Parse(File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Scene.json")));
            EngineLoop.Filled -= Settle;
            EngineLoop.Filled += Settle;
            List<Component> roots = EngineLoop.LoadScene(types);
            foreach (Component c in roots)
            {
                c.gameObject.SetActive(!IsWindow(c.GetType()));
            }
            EngineLoop.Tick -= MoveWave;
            EngineLoop.Tick += MoveWave;
            EngineLoop.Frames(1);
        }

        private static JObject s_Settings;

        /// <summary>What the unwritten scene and prefabs hold for a script, from Scene.json: its field values, the
        /// names of its fields' objects, their scripts, the ones that start hidden or sit in another or a further parent, children with their
        /// scripts, and children its objects don't have.</summary>
        private static void Settle(Component script)
        {
            if (!(s_Settings[script.GetType().Name] is JObject entry))
            {
                return;
            }
            if (entry["values"] != null)
            {
                JsonUtility.FromJsonOverwrite(entry["values"].ToString(), script);
            }
            foreach (JProperty name in Properties(entry["names"]))
            {
                FieldObject(script, name.Name).name = (string)name.Value;
            }
            foreach (JToken hidden in entry["hidden"] ?? new JArray())
            {
                foreach (GameObject go in FieldObjects(script, (string)hidden))
                {
                    go.SetActive(false);
                }
            }
            foreach (JProperty part in Properties(entry["components"]))
            {
                FieldObject(script, part.Name).AddComponent(s_Game.GetType((string)part.Value));
            }
            foreach (JProperty under in Properties(entry["under"]))
            {
                FieldObject(script, under.Name).transform.SetParent(FieldObject(script, (string)under.Value).transform, false);
            }
            foreach (JProperty wrap in Properties(entry["wrap"]))
            {
                Transform wrapped = FieldObject(script, wrap.Name).transform;
                wrapped.SetParent(EngineLoop.AddPlaceholder(wrapped.parent, (string)wrap.Value).transform, false);
            }
            foreach (JProperty absent in Properties(entry["absent"]))
            {
                foreach (JToken child in absent.Value)
                {
                    EngineLoop.Absent(FieldObject(script, absent.Name), (string)child);
                }
            }
            foreach (JProperty child in Properties(entry["children"]))
            {
                GameObject go = EngineLoop.AddPlaceholder(script.transform, child.Name);
                go.SetActive(false);
                foreach (JProperty part in Properties(child.Value))
                {
                    JsonUtility.FromJsonOverwrite(part.Value.ToString(), go.AddComponent(s_Game.GetType(part.Name)));
                }
                go.SetActive(true);
            }
        }

        private static IEnumerable<JProperty> Properties(JToken token)
        {
            return token is JObject o ? o.Properties() : Enumerable.Empty<JProperty>();
        }

        private static GameObject FieldObject(Component script, string field)
        {
            return FieldObjects(script, field).Single();
        }

        /// <summary>The object of the field, or of each element of a list field.</summary>
        private static IEnumerable<GameObject> FieldObjects(Component script, string field)
        {
            object value = script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(script);
            return (value as IList ?? new[] { value }).Cast<object>().Select(v => v as GameObject ?? ((Component)v).gameObject);
        }

        /// <summary>The ocean's wave clip is not written: the wave image slides across the screen and loops, as
        /// the clip moves it, so that what floats with the wave drifts over the sea.</summary>
        private static void MoveWave()
        {
            GameObject wave = Find("BackgroundController/m_OceanMoveAnimator/ImgWave01");
            if (wave != null)
            {
                var rect = (RectTransform)wave.transform;
                rect.anchoredPosition = new Vector2(Time.time * 60f % 1080f, rect.anchoredPosition.y);
            }
        }

        public static void Frames(int count)
        {
            EngineLoop.Frames(count);
        }

        /// <summary>The active object at the path of names from a root (an inactive one if no active one has the name);
        /// a name may end in #N for the Nth (from 1) of the siblings that share it.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Trim('/').Split('/');
            Transform found = Pick(EngineLoop.Roots.Select(go => go.transform), names[0]);
            for (int i = 1; i < names.Length && found != null; i++)
            {
                found = Pick(Children(found), names[i]);
            }
            return found == null ? null : found.gameObject;
        }

        private static IEnumerable<Transform> Children(Transform parent)
        {
            return Enumerable.Range(0, parent.childCount).Select(parent.GetChild);
        }

        /// <summary>Runs one command line and gives back what it printed (the game's prints to standard output too).</summary>
        public static string Run(string command)
        {
            TextWriter stdout = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Execute(command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries));
                EngineLoop.FlushDestroyed();
                if (EngineLoop.QuitRequested && !Ended)
                {
                    End();
                }
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        /// <summary>The app goes to the background and closes: OnApplicationPause(true), then OnApplicationQuit.</summary>
        public static void End()
        {
            EngineLoop.Pause(true);
            EngineLoop.Quit();
            Ended = true;
        }

        private sealed class HostError : Exception
        {
            public HostError(string message) : base(message)
            {
            }
        }

        private static void Execute(string[] words)
        {
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "click":
                    Click(Shown(arg));
                    break;
                case "tap":
                    string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Tap(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
                    break;
                case "key":
                    EngineLoop.Key(Enum.Parse<KeyCode>(arg, true));
                    EngineLoop.Frames(1);
                    break;
                case "send":
                    string[] evt = arg.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    GameObject receiver = Existing(evt[0]);
                    string method = evt.Length > 1 ? evt[1] : "";
                    if (!receiver.GetComponents<MonoBehaviour>().Any(mb => Receives(mb.GetType(), method)))
                    {
                        throw new HostError(Path(receiver) + " has no " + method);
                    }
                    receiver.SendMessage(method, evt.Length > 2 ? evt[2] : null);
                    break;
                case "wait":
                    Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show(arg);
                    break;
                case "answer":
                    int button = int.Parse(arg, CultureInfo.InvariantCulture);
                    bool answered = true;
                    Game(() => answered = NativeDialog.Answer(button));
                    if (!answered)
                    {
                        throw new HostError("no dialog is open");
                    }
                    break;
                case "quit":
                    End();
                    break;
                default:
                    throw new HostError("unknown command: " + words[0] + " (click, tap, key, send, wait, show, answer, quit)");
            }
        }

        /// <summary>As a finger does: down on the object (it is selected), a frame, then up and the click, and a frame.</summary>
        private static void Click(GameObject target)
        {
            Vector2 point = target.transform.position;
            IPointerClickHandler[] clicked = Handlers<IPointerClickHandler>(target);
            if (clicked.Length == 0)
            {
                throw new HostError(Path(target) + " has no button or click handler");
            }
            var data = new PointerEventData(EventSystem.current);
            EngineLoop.Touch(point, TouchPhase.Began);
            Each(Handlers<IPointerDownHandler>(target), h => h.OnPointerDown(data));
            EngineLoop.Frames(1);
            EngineLoop.Touch(point, TouchPhase.Ended);
            Each(Handlers<IPointerUpHandler>(target), h => h.OnPointerUp(data));
            Each(clicked, h => h.OnPointerClick(data));
            EngineLoop.Frames(1);
        }

        /// <summary>A touch on no button: it clears the selection, as the event system does.</summary>
        private static void Tap(Vector2 point)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EngineLoop.Touch(point, TouchPhase.Began);
            EngineLoop.Frames(1);
            EngineLoop.Touch(point, TouchPhase.Ended);
            EngineLoop.Frames(1);
        }

        /// <summary>Frames at 30 a second in real time, so the game's wall clock moves with them.</summary>
        private static void Wait(float seconds)
        {
            var clock = Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds / EngineLoop.FrameTime);
            for (int i = 1; i <= frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.Frames(1);
                int ahead = (int)(i * EngineLoop.FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
        }

        /// <summary>The windows shown, then each active object (under the path) with its text, indented by depth.</summary>
        private static void Show(string path)
        {
            List<GameObject> roots = path.Length > 0 ? new List<GameObject> { Shown(path) } : EngineLoop.Roots.FindAll(go => go.activeSelf);
            var windows = roots.SelectMany(go => go.GetComponentsInChildren<BaseUI>()).Select(w => w.GetType().Name).Distinct();
            Console.Out.WriteLine("windows: " + string.Join(", ", windows));
            var text = new StringBuilder();
            foreach (GameObject root in roots)
            {
                Describe(root.transform, 0, text);
            }
            Console.Out.Write(text);
        }

        private static void Describe(Transform t, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(t.name);
            List<Transform> namesakes = (t.parent == null ? EngineLoop.Roots.Select(go => go.transform) : Children(t.parent)).Where(s => s.name == t.name).ToList();
            if (namesakes.Count > 1)
            {
                text.Append('#').Append(namesakes.IndexOf(t) + 1);
            }
            foreach (Text label in t.GetComponents<Text>())
            {
                if (!string.IsNullOrEmpty(label.text))
                {
                    text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
                }
            }
            text.AppendLine();
            for (int i = 0; i < t.childCount; i++)
            {
                if (t.GetChild(i).gameObject.activeSelf)
                {
                    Describe(t.GetChild(i), depth + 1, text);
                }
            }
        }

        /// <summary>The handlers on the object, else on the nearest parent that has one, as the event system passes events up.</summary>
        private static T[] Handlers<T>(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.GetComponents<T>();
                if (handlers.Length > 0)
                {
                    return handlers;
                }
            }
            return new T[0];
        }

        private static void Each<T>(T[] handlers, Action<T> call)
        {
            foreach (T handler in handlers)
            {
                Game(() => call(handler));
            }
        }

        /// <summary>Game code that throws is reported as a frame's exception would be, and the host goes on.</summary>
        private static void Game(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                EngineLoop.Exceptions.Add(e);
                Console.Error.WriteLine("Exception: " + e);
            }
        }

        private static GameObject Existing(string path)
        {
            return Find(path) ?? throw new HostError("no object " + path);
        }

        private static GameObject Shown(string path)
        {
            GameObject go = Existing(path);
            if (!go.activeInHierarchy)
            {
                throw new HostError(path + " is not shown");
            }
            return go;
        }

        private static string Path(GameObject go)
        {
            return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
        }

        private static Transform Pick(IEnumerable<Transform> candidates, string name)
        {
            int mark = name.LastIndexOf('#');
            if (mark > 0 && int.TryParse(name.Substring(mark + 1), out int index))
            {
                return candidates.Where(t => t.name == name.Substring(0, mark)).ElementAtOrDefault(index - 1);
            }
            List<Transform> named = candidates.Where(t => t.name == name).ToList();
            return named.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? named.FirstOrDefault();
        }

        private static bool Receives(Type type, string method)
        {
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(m => m.Name == method))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsWindow(Type type)
        {
            return typeof(BaseUI).IsAssignableFrom(type);
        }

        /// <summary>A scene object of the game: an HESingleton, or a script with a static Instance and an Awake (that sets it).</summary>
        private static bool IsSceneLevel(Type type)
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                return false;
            }
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HESingleton<>))
                {
                    return true;
                }
            }
            const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            return type.GetMember("Instance", Declared | BindingFlags.Static).Length > 0 && type.GetMethod("Awake", Declared | BindingFlags.Instance) != null;
        }
    }
}
