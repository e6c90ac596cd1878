// Stand-in for the engine's assets: Sprite, Texture, Texture2D, TextAsset, Material, Shader, AudioClip, AnimationClip.
// Blank: nothing is drawn or played; each keeps what the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored and no texture is kept, only its name, unlike Unity,
            // whose sprite holds its texture, rect and pivot.
            return new Sprite { name = texture == null ? "" : texture.name };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Shader : Object
    {
        private static readonly List<string> s_Properties = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!s_Properties.Contains(name))
            {
                s_Properties.Add(name);
            }
            return s_Properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            m_Floats.TryGetValue(name, out value);
            return value;
        }

        public void SetColor(int nameID, Color value)
        {
            m_Colors[nameID] = value;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1;
    }
}
