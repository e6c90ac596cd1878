// Stands in for UnityEngine.UI.Graphic, MaskableGraphic, Image, Text and VertexHelper (uGUI): their state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public virtual void SetAllDirty() { }

        /// <summary>
        /// Image does not override this here, so its size never follows its sprite as Unity's Image
        /// does.
        /// </summary>
        public virtual void SetNativeSize() { }

        protected virtual void OnPopulateMesh(VertexHelper vh) { }

        /// <summary>
        /// This does nothing, so alpha never changes; Unity fades the CanvasRenderer's alpha over
        /// the given duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Max(0f, Mathf.Min(1f, value)); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

        // Lines (and the wraps that the rect's width forces, at half the font size a character) times the line height.
        public virtual float preferredHeight
        {
            // This is an estimate from character counts; Unity's Text measures the laid-out text
            // with its font.
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (var line in m_Text.Split('\n'))
                {
                    lines += width > 0 ? Math.Max(1, Mathf.CeilToInt(line.Length * m_FontSize * 0.5f / width)) : 1;
                }
                return lines * m_FontSize * 1.2f;
            }
        }
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void AddVert(UIVertex v) { m_Verts.Add(v); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }
    }
}

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;

        public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, color = Color.white };
    }
}
