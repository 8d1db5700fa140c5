// Stands in for the Unity engine (UnityEngine): cameras with a plain orthographic mapping between the screen
// and the world, and renderers, materials, shaders, meshes, lines, trails, particles, animation and audio
// kept as plain state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public float fieldOfView = 60;
        public float depth;
        /// <summary>The enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        /// <summary>
        /// The mapping is always orthographic, even when orthographic is false; fieldOfView is
        /// never read, unlike Unity, which projects in perspective then. Example: with a
        /// 600-pixel-high screen and a size of 5, one unit is 60 pixels.
        /// </summary>
        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }
        /// <summary>The screen centre lies on the camera's axis; right and up on the screen are the camera's.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = PixelsPerUnit;
            return transform.position + transform.right * ((p.x - Screen.width / 2f) / k) + transform.up * ((p.y - Screen.height / 2f) / k) + transform.forward * p.z;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float k = PixelsPerUnit;
            return new Vector3(local.x * k + Screen.width / 2f, local.y * k + Screen.height / 2f, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This always gives a new shader with that name, unlike Unity, which gives null for a
        /// shader it does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public int renderQueue = 2000;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; else m_colors[propertyName] = value; }
        public Color GetColor(string propertyName)
        {
            Color c;
            return propertyName == "_Color" ? color : m_colors.TryGetValue(propertyName, out c) ? c : Color.black;
        }
        internal Material Copy()
        {
            var m = (Material)MemberwiseClone();
            m.name = name + " (Instance)";
            return m;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material { shader = new Shader { name = "Diffuse" } };
        bool m_ownMaterial;
        /// <summary>The renderer's own instance, made from the shared material on first use.</summary>
        public Material material
        {
            get { if (!m_ownMaterial) { sharedMaterial = sharedMaterial.Copy(); m_ownMaterial = true; } return sharedMaterial; }
            set { sharedMaterial = value; m_ownMaterial = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public List<Vector3> m_positions = new List<Vector3>();
        public void SetVertexCount(int count)
        {
            while (m_positions.Count < count) m_positions.Add(Vector3.zero);
            if (m_positions.Count > count) m_positions.RemoveRange(count, m_positions.Count - count);
        }
        /// <summary>
        /// An index past the end grows the list here, where Unity reports the index as out of
        /// range.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { if (index >= m_positions.Count) SetVertexCount(index + 1); m_positions[index] = position; }
        /// <summary>
        /// Both calls do nothing here, where Unity changes the line's width and colours.
        /// </summary>
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }
    public class TrailRenderer : Renderer { public float time = 1; }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public int[] triangles;
        /// <summary>
        /// Neither call computes anything here, unlike Unity's.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }
    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh; }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public bool enabled = true;
        public int m_emitted;
        /// <summary>
        /// Particles are only counted here; Unity's emitter creates them.
        /// </summary>
        public void Emit() { m_emitted++; }
        public void Emit(int count) { m_emitted += count; }
        public void ClearParticles() { m_emitted = 0; }
    }
    public class ParticleAnimator : Component { public bool autodestruct; public Color[] colorAnimation = new Color[5]; }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public class AnimationClip : Object { public float length = 1; }
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public WrapMode wrapMode;
        public float speed = 1;
        public bool enabled;
    }
    public class Animation : Behaviour, IEnumerable
    {
        public List<AnimationState> m_states = new List<AnimationState>();
        public WrapMode wrapMode;
        public void AddClip(AnimationClip clip, string newName)
        {
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState { name = newName, clip = clip });
        }
        public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            // Playing only flips enabled. Nothing advances or ends by the clip's length, so
            // isPlaying stays true until Stop, unlike Unity, where a clip that does not loop stops
            // by itself.
            foreach (AnimationState o in m_states) if (o.layer == s.layer) o.enabled = false;
            s.enabled = true;
            return true;
        }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
        public void Stop() { foreach (AnimationState s in m_states) s.enabled = false; }
        public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
    }

    public class AudioClip : Object { public float length = 1; }

    public static class AudioListener { public static float volume = 1; public static bool pause; }

    /// <summary>Plays nothing; keeps whether it plays, which ends when the clip's length has passed unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float minDistance = 1;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public int m_playCount;
        public AudioClip m_lastOneShot;
        bool m_playing;
        float m_startTime;
        /// <summary>Each source that started playing, with its clip, in order: what the device's speaker played.</summary>
        public static readonly List<KeyValuePair<AudioSource, AudioClip>> played = new List<KeyValuePair<AudioSource, AudioClip>>();
        static AudioSource() { Host.ResetHooks += () => played.Clear(); }
        public void Play() { m_playing = true; m_startTime = Time.time; m_playCount++; played.Add(new KeyValuePair<AudioSource, AudioClip>(this, clip)); }
        /// <summary>The playback position in seconds.</summary>
        public float time { get { return isPlaying ? (loop ? Mathf.Repeat(Time.time - m_startTime, clip.length) : Time.time - m_startTime) : 0; } }
        public void Stop() { m_playing = false; }
        /// <summary>
        /// Pause does the same as Stop here. The position reads 0 afterwards, and Play starts from
        /// the beginning, where Unity keeps the position.
        /// </summary>
        public void Pause() { m_playing = false; }
        public void PlayOneShot(AudioClip clip) { m_lastOneShot = clip; m_playCount++; played.Add(new KeyValuePair<AudioSource, AudioClip>(this, clip)); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.time - m_startTime < clip.length); }
        }
    }
}
