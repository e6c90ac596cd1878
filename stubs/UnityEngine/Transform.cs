// Stand-in for UnityEngine.Transform, RectTransform and RectTransformUtility: the object tree and its layout.
// World units are screen pixels (an overlay canvas); rotation is kept but not applied to positions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;
        private Vector3 m_LocalEulerAngles;

        public Transform parent
        {
            get { return m_Parent; }
        }

        public Transform root
        {
            get { return m_Parent == null ? this : m_Parent.root; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 eulerAngles
        {
            // Parent and local angles are summed per axis and never wrapped into 0 to 360, as
            // Unity's eulerAngles are.
            get { return m_Parent == null ? m_LocalEulerAngles : m_Parent.eulerAngles + m_LocalEulerAngles; }
            set { m_LocalEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
        }

        public Vector3 position
        {
            get { return TransformPoint(Vector3.zero); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalPosition + Vector3.Scale(m_LocalScale, point);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            return Vector3.Divide(p - m_LocalPosition, m_LocalScale);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position, scale = lossyScale, euler = eulerAngles;
            bool wasActive = m_GameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                m_LocalScale = parent == null ? scale : Vector3.Divide(scale, parent.lossyScale);
                eulerAngles = euler;
            }
            if (m_GameObject.activeInHierarchy != wasActive)
            {
                EngineLoop.ActiveChanged(m_GameObject, !wasActive);
            }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>Finds a child by a path of names; a placeholder makes a child it lacks.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                // Children with m_Destroyed set are skipped at once here; in Unity, an object
                // passed to Destroy is still found until the current frame's update ends.
                Transform found = t.m_Children.Find(c => c.m_GameObject.m_Name == part && !c.m_Destroyed);
                if (found == null && t.m_GameObject.m_Placeholder && (t.m_GameObject.m_Absent == null || !t.m_GameObject.m_Absent.Contains(part)))
                {
                    found = Placeholder.Child(t.m_GameObject, part).transform;
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            // A root gives 0 here, while Unity gives its place among the scene's root objects.
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
            }
        }
    }

    /// <summary>Anchors sit at one point, so anchoredPosition is the local position and the rect is sizeDelta around the pivot.</summary>
    public class RectTransform : Transform
    {
        private Vector2 m_SizeDelta = new Vector2(100, 100);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Rect rect
        {
            get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect.rect.Contains(local);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam is ignored and true is always returned here; Unity projects through the camera
            // onto the rect's plane and returns false when it misses that plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            // cam is ignored here; Unity projects through the camera when one is given and takes x
            // and y unchanged only when cam is null.
            return worldPoint;
        }
    }
}
