// Stand-in for UnityEngine.GameObject: a node of the object tree with its components and active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        /// <summary>Stands for unwritten scene or prefab content: missing components and children are made on demand.</summary>
        [NonSerialized] internal bool m_Placeholder;
        [NonSerialized] internal HashSet<string> m_Absent;
        /// <summary>A prefab asset: outside the scene, never active, only a source for Instantiate.</summary>
        [NonSerialized] internal bool m_Prefab;

        public GameObject(string name)
        {
            m_Name = name;
            // Every object gets a RectTransform in this stub, while Unity's constructor gives a
            // plain Transform.
            Attach(new RectTransform());
            EngineLoop.s_Objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.m_Parent;
                return m_ActiveSelf && (parent == null ? !m_Prefab : parent.m_GameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                m_ActiveSelf = value;
                return;
            }
            Transform parent = transform.m_Parent;
            bool parentActive = parent == null || parent.m_GameObject.activeInHierarchy;
            m_ActiveSelf = value;
            if (parentActive)
            {
                EngineLoop.ActiveChanged(this, value);
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.s_Behaviours.Add(mb);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (m_Placeholder)
            {
                Placeholder.Fill(c);
            }
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                EngineLoop.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>A placeholder adds a component it lacks, as the unwritten scene would have held it.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            // Unity's GetComponent never adds a component and gives null here. In this stub a
            // placeholder's lookup goes through AddComponent, so it can also run Awake and
            // OnEnable when the object is active.
            if (m_Placeholder && !m_Destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return AddComponent(type);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        /// <summary>A placeholder looks in its inactive children too, and adds a component none of them has.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive || m_Placeholder);
            return all.Length > 0 ? all[0] : m_Placeholder ? (T)(object)GetComponent(typeof(T)) : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_Children)
            {
                Collect(child.m_GameObject, includeInactive, list);
            }
        }

        /// <summary>Calls the method by name on every component that has it, as an animation event does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    received |= EngineLoop.Send(mb, methodName, value);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + m_Name);
            }
        }
    }
}
