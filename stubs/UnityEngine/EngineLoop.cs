// Stand-in for the engine's player loop: runs the frames and the scripts' life cycle; the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30;

        /// <summary>Raised once a frame after every Update and before LateUpdate (DOTween advances its tweens).</summary>
        public static event Action Tick;

        /// <summary>Raised by Unload after the objects are gone, so other stand-ins drop what the scene held (tweens).</summary>
        public static event Action Unloaded;

        /// <summary>Raised when a placeholder's script has its fields filled, before it wakes: the host gives it what
        /// the unwritten scene and prefabs hold.</summary>
        public static event Action<Component> Filled;

        internal static void OnFilled(Component c)
        {
            Filled?.Invoke(c);
        }

        /// <summary>A child placeholder, filled like the scene's.</summary>
        public static GameObject AddPlaceholder(Transform parent, string name)
        {
            return Placeholder.Child(parent.gameObject, name);
        }

        /// <summary>A placeholder that holds no child of that name: Find gives null for it.</summary>
        public static void Absent(GameObject placeholder, string childName)
        {
            (placeholder.m_Absent ??= new HashSet<string>()).Add(childName);
        }

        /// <summary>Which component types start on an inactive object when placeholders are made (the host: windows).</summary>
        public static Predicate<Type> StartsInactive = t => false;

        /// <summary>Every exception that game code threw into the engine (a frame, a message, a coroutine).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal sealed class Invocation
        {
            public MonoBehaviour m_Target;
            public string m_Method;
            public float m_Time;
            public float m_Repeat;
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static float s_FixedTime;

        /// <summary>The objects without a parent, in the order they were made.</summary>
        public static List<GameObject> Roots
        {
            get { return s_Objects.FindAll(go => go.transform.m_Parent == null && !go.m_Destroyed && !go.m_Prefab); }
        }

        /// <summary>Application.Quit was called.</summary>
        public static bool QuitRequested
        {
            get { return Application.s_QuitRequested; }
        }

        /// <summary>A finger (and the mouse's left button) at the screen point in the next frame.</summary>
        public static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.Touch(position, phase);
        }

        /// <summary>The key is pressed in the next frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.Key(key);
        }

        /// <summary>Makes the scene: an inactive placeholder root at the screen's centre for each type, named after it,
        /// then fills the null fields of each (placeholders, reusing these components where a field asks for one of
        /// their types). The caller activates the roots.</summary>
        public static List<Component> LoadScene(IList<Type> rootTypes)
        {
            var components = new List<Component>();
            foreach (Type type in rootTypes)
            {
                var go = new GameObject(type.Name) { m_ActiveSelf = false, m_Placeholder = true };
                go.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                var c = (Component)Activator.CreateInstance(type, true);
                go.Attach(c);
                components.Add(c);
            }
            Placeholder.s_Scene.AddRange(components);
            foreach (Component c in components)
            {
                Placeholder.Fill(c);
            }
            return components;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(FrameTime);
            }
        }

        private static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            while (s_FixedTime + Time.fixedDeltaTime <= Time.time)
            {
                s_FixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Catch(() => Tick?.Invoke());
            Broadcast("LateUpdate");
            RunCoroutines(true);
            FlushDestroyed();
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            Input.EndFrame();
        }

        /// <summary>Destroys what Destroy marked during the frame or the last command.</summary>
        public static void FlushDestroyed()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object obj = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        /// <summary>OnApplicationPause to every script, as a phone does when the app goes to the background.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Awoken)
                {
                    Send(mb, "OnApplicationPause", paused);
                }
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Awoken)
                {
                    Send(mb, "OnApplicationQuit");
                }
            }
        }

        /// <summary>Destroys every object (OnDisable, OnDestroy; also those these make) and resets the engine's state: time, input,
        /// invokes, coroutines, the PlayerPrefs cache (read again from its file).</summary>
        public static void Unload()
        {
            for (int pass = 0; pass < 10 && s_Objects.Count > 0; pass++)
            {
                foreach (GameObject go in s_Objects.FindAll(go => go.transform.m_Parent == null))
                {
                    DestroyNow(go);
                }
            }
            s_Objects.ForEach(go => go.m_Destroyed = true);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Invokes.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            Placeholder.s_Scene.Clear();
            Exceptions.Clear();
            s_FixedTime = 0;
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.Reset();
            Resources.Reset();
            Application.s_QuitRequested = false;
            Catch(() => Unloaded?.Invoke());
        }

        internal static void Catch(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    Send(mb, message);
                }
            }
        }

        /// <summary>The script's method of that name (private ones and those of base classes too), or null.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo found;
            if (!s_Methods.TryGetValue((type, name), out found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls the method by name, if the script has it; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object result = null;
            try
            {
                result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (Exception e)
            {
                Report(e);
            }
            if (result is IEnumerator routine)
            {
                mb.StartCoroutine(routine);
            }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            mb.m_Awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                Send(mb, "OnEnable");
            }
        }

        /// <summary>The object has turned on or off in the hierarchy: Awake/OnEnable or OnDisable down its active children.</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_Destroyed || go.activeInHierarchy != active)
                {
                    return;
                }
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (active && !mb.m_Awoken)
                    {
                        Wake(mb);
                    }
                    else if (mb.m_Awoken && mb.enabled)
                    {
                        Send(mb, active ? "OnEnable" : "OnDisable");
                    }
                    if (!active)
                    {
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    ActiveChanged(child.m_GameObject, active);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                DestroyTree(go, go.activeInHierarchy);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                DestroyComponent(c, c.m_GameObject.activeInHierarchy);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c, active);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.m_GameObject, active && child.m_GameObject.m_ActiveSelf);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
            {
                if (active && mb.enabled)
                {
                    Send(mb, "OnDisable");
                }
                Send(mb, "OnDestroy");
                mb.CancelInvoke();
                mb.StopAllCoroutines();
            }
            c.m_Destroyed = true;
        }

        private static void RunInvokes()
        {
            foreach (Invocation due in s_Invokes.ToArray())
            {
                int index = s_Invokes.IndexOf(due);
                if (index < 0 || Time.time < due.m_Time)
                {
                    continue;
                }
                if (due.m_Repeat > 0 && !due.m_Target.m_Destroyed)
                {
                    due.m_Time += due.m_Repeat;
                }
                else
                {
                    s_Invokes.RemoveAt(index);
                }
                if (!due.m_Target.m_Destroyed && !Send(due.m_Target, due.m_Method))
                {
                    Debug.LogError("Trying to Invoke method: " + due.m_Target.GetType().Name + "." + due.m_Method + " couldn't be called.");
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner.m_Destroyed)
                {
                    c.m_Done = true;
                }
                if (!c.m_Done && c.Ready(endOfFrame))
                {
                    c.Step();
                }
            }
        }
    }
}
