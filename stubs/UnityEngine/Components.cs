// Stand-in for the engine's built-in components: Animator, ParticleSystem, AudioSource, Camera, Canvas, Renderer.
// Nothing is drawn, animated or played: each keeps the state the game gives it.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name)
        {
            return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name));
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>Keeps its parameters and the state set by Play; it has no clips, so states never move on by themselves.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private readonly List<string> m_Layers = new List<string> { "Base Layer" };
        private string m_State;

        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        public void SetTrigger(string name) { m_Parameters[name] = true; }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        public float GetFloat(string name) { return m_Parameters.TryGetValue(name, out object v) ? (float)v : 0; }

        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        public void Play(string stateName, int layer)
        {
            m_State = stateName;
        }

        public void SetTime(double time)
        {
        }

        public void Rebind()
        {
            m_Parameters.Clear();
            m_State = null;
        }

        public int GetLayerIndex(string layerName)
        {
            return m_Layers.IndexOf(layerName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = m_State } } };
        }
    }

    public class ParticleSystem : Component
    {
        public float time { get; set; }
        public float startSpeed { get; set; } = 5;
        public int maxParticles { get; set; } = 1000;
        public bool playOnAwake { get; set; } = true;

        public void Play() { }
        public void Emit(int count) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>The clips PlayOneShot started, the last one last.</summary>
        public List<AudioClip> OneShots { get; } = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { OneShots.Add(clip); }
    }

    /// <summary>World units are screen pixels, so the conversions keep x and y.</summary>
    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(position.x, position.y, 0); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, 0); }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    /// <summary>Its bounds are those of its object's rect in the world.</summary>
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }

        public Bounds bounds
        {
            get
            {
                var corners = new Vector3[4];
                ((RectTransform)transform).GetWorldCorners(corners);
                var b = new Bounds();
                b.SetMinMax(corners[0], corners[2]);
                return b;
            }
        }
    }
}
