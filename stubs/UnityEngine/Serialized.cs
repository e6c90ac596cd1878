// Stand-in for the engine's serialised scene and prefab data: placeholders for the content that is not written,
// and the copy of serialised fields that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialized
    {
        /// <summary>The instance fields of the type and its bases below Component (or object).</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>A field the engine keeps in a scene: public or [SerializeField].</summary>
        internal static bool IsKept(FieldInfo f)
        {
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static Type ListElement(Type type)
        {
            return type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        /// <summary>A [Serializable] class of the game or the stand-ins (not the runtime's collections).</summary>
        internal static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type);
        }

        internal static bool IsEngine(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }
    }

    /// <summary>Placeholder objects stand for the scene's and prefabs' content: each null field the engine would have
    /// filled from the scene gets a child placeholder named after the field (three for a list); a field named
    /// ...Prefab... gets a prefab placeholder outside the scene. A window of the scene's roots moves under the first
    /// object whose field holds it, named after the field, as windows sit under the canvas that shows them.</summary>
    internal static class Placeholder
    {
        internal static readonly List<Component> s_Scene = new List<Component>();
        private static readonly List<Component> s_Filling = new List<Component>();
        private const int MaxDepth = 12;
        private static int s_Nested;

        internal static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name) { m_Placeholder = true };
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        internal static GameObject Prefab(string name)
        {
            return new GameObject(name) { m_Placeholder = true, m_Prefab = true };
        }

        internal static void Fill(Component c)
        {
            if (s_Filling.Count > MaxDepth)
            {
                return;
            }
            s_Filling.Add(c);
            try
            {
                FillFields(c, c.GetType(), c.m_GameObject);
                EngineLoop.OnFilled(c);
            }
            finally
            {
                s_Filling.RemoveAt(s_Filling.Count - 1);
            }
        }

        private static void FillFields(object target, Type type, GameObject owner)
        {
            foreach (FieldInfo f in Serialized.Fields(type))
            {
                if (!Serialized.IsKept(f))
                {
                    continue;
                }
                object value = f.GetValue(target);
                if (value == null)
                {
                    object made = Make(f.FieldType, f.Name, owner);
                    if (made != null)
                    {
                        f.SetValue(target, made);
                    }
                }
                else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                {
                    // An array the script sizes itself: the scene fills its slots.
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array.GetValue(i) == null)
                        {
                            array.SetValue(MakeObject(f.FieldType.GetElementType(), f.Name + i, owner), i);
                        }
                    }
                }
            }
        }

        private static object Make(Type type, string name, GameObject owner)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return MakeObject(type, name, owner);
            }
            Type element = Serialized.ListElement(type);
            if (element != null)
            {
                int count = typeof(Object).IsAssignableFrom(element) ? 3 : 0;
                IList list = type.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < count; i++)
                {
                    object item = MakeObject(element, name + i, owner);
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            if (type == typeof(string))
            {
                return "";
            }
            // Nested serialisable classes are built here while fewer than MaxDepth (12) are open;
            // Unity's serializer stops at a depth of 10.
            if (Serialized.IsSerializableClass(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && s_Nested < MaxDepth)
            {
                object value = Activator.CreateInstance(type);
                s_Nested++;
                try
                {
                    FillFields(value, type, owner);
                }
                finally
                {
                    s_Nested--;
                }
                return value;
            }
            return null;
        }

        private static Object MakeObject(Type type, string name, GameObject owner)
        {
            bool prefab = name.Contains("Prefab");
            if (type == typeof(GameObject))
            {
                return prefab ? Prefab(name) : Child(owner, name);
            }
            if (type.IsAssignableFrom(typeof(RectTransform)))
            {
                return (prefab ? Prefab(name) : Child(owner, name)).transform;
            }
            if (type.IsAbstract)
            {
                return null;
            }
            if (!typeof(Component).IsAssignableFrom(type))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            Component reused = s_Filling.FindLast(type.IsInstanceOfType);
            if (reused == null && !Serialized.IsEngine(type))
            {
                reused = s_Scene.Find(type.IsInstanceOfType);
                if (reused != null && reused.transform.m_Parent == null && EngineLoop.StartsInactive(type))
                {
                    reused.transform.SetParent(owner.transform, false);
                    reused.transform.localPosition = Vector3.zero;
                    reused.name = name;
                }
            }
            if (reused != null)
            {
                return reused;
            }
            if (prefab)
            {
                return Prefab(name).GetComponent(type);
            }
            GameObject child = Child(owner, name);
            if (EngineLoop.StartsInactive(type))
            {
                child.m_ActiveSelf = false;
            }
            return child.AddComponent(type);
        }
    }

    /// <summary>Instantiate: a copy of the object tree; its components get their serialised fields copied, with
    /// references into the original tree pointing into the copy.</summary>
    internal static class Clone
    {
        internal static GameObject Tree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject root = Copy(source, null, map);
            root.m_ActiveSelf = false;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            return root;
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.m_Name) { m_ActiveSelf = source.m_ActiveSelf, m_Placeholder = source.m_Placeholder };
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.m_Children)
            {
                Copy(child.m_GameObject, go.transform, map);
            }
            return go;
        }

        /// <summary>The engine's own types keep their state in private fields: their values and object references are
        /// copied; the game's types copy what the engine serialises (public or [SerializeField]).</summary>
        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialized.Fields(type))
            {
                bool engine = Serialized.IsEngine(f.DeclaringType);
                bool copied = engine ? f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType)
                    : Serialized.IsKept(f) && Copyable(f.FieldType);
                if (copied)
                {
                    f.SetValue(to, Value(f.GetValue(from), f.FieldType, map));
                }
            }
        }

        /// <summary>
        /// Unlike Unity's serializer, this accepts any value type (a struct without [Serializable],
        /// or DateTime) and lists or arrays nested in lists or arrays, so Instantiate here copies
        /// fields that Unity would leave at their initial values.
        /// </summary>
        private static bool Copyable(Type type)
        {
            Type element = Serialized.ListElement(type);
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (element != null && Copyable(element))
                || (element == null && Serialized.IsSerializableClass(type));
        }

        private static object Value(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || type.IsValueType)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type element = Serialized.ListElement(type);
            if (element != null)
            {
                var source = (IList)value;
                IList list = type.IsArray ? Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < source.Count; i++)
                {
                    object item = Value(source[i], element, map);
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            object copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, value.GetType(), map);
            return copy;
        }
    }
}
