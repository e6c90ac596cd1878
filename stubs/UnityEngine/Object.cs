// Stand-in for UnityEngine.Object: the base of every engine object; a destroyed one counts as null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed flag makes ==, != and the bool conversion treat an object as null; Destroy
    /// queues it in EngineLoop for the frame's end, and Instantiate clones the whole source tree.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal string m_Name;

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            return xNull || yNull ? xNull == yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>Destroys at the end of the frame (EngineLoop.Frame, or the host after a command).</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineLoop.s_PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        /// <summary>A copy of the prefab's or scene object's tree (the game clones only these).</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone.Tree(source, map);
            clone.name = source.name + "(Clone)";
            clone.SetActive(source.activeSelf);
            return (T)map[original];
        }

        /// <summary>Finds inactive objects too, so a scene object whose root is not active yet is found.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            // Unity's FindObjectOfType skips inactive objects; this loop skips only destroyed
            // objects and those under a prefab root.
            foreach (GameObject go in EngineLoop.s_Objects)
            {
                if (!go.m_Destroyed && !go.transform.root.m_GameObject.m_Prefab)
                {
                    foreach (Component c in go.m_Components)
                    {
                        if (c is T found)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }
    }
}
