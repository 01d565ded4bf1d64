// Stand-in for the Unity engine: animation, audio, rendering data, terrain and UI components, kept as plain data with time-based state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// Always 1 in this stub, whereas Unity gives the current state's length in seconds.
        /// </summary>
        public float length { get { return 1f; } }
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;
        [NonSerialized] Dictionary<int, (string state, float time)> layers = new Dictionary<int, (string, float)>();
        [NonSerialized] List<(Transform bone, Quaternion rotation)> pose = new List<(Transform, Quaternion)>();

        // The rig below the animator, in its rest pose: written back every frame before LateUpdate, as the animated pose is.
        void Awake() { pose = GetComponentsInChildren<Transform>(true).Where(t => t != transform).Select(t => (t, t.localRotation)).ToList(); }
        internal void WritePose() { foreach (var (bone, rotation) in pose) if (bone) bone.localRotation = rotation; }

        public void Play(string state, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int l = Math.Max(layer, 0);
            if (layers.TryGetValue(l, out var current) && current.state == state && float.IsNegativeInfinity(normalizedTime)) return;
            layers[l] = (state, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }
        /// <summary>
        /// Switches the layer to the new state at once and ignores transitionDuration, unlike
        /// Unity, which blends over that time.
        /// </summary>
        public void CrossFade(string state, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            layers[Math.Max(layer, 0)] = (state, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            layers.TryGetValue(layer, out var current);
            return new AnimatorStateInfo { state = current.state, normalizedTime = current.time };
        }
        /// <summary>
        /// Always false here, since CrossFade never blends, whereas Unity reports true during a
        /// transition.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }

        void Update()
        {
            foreach (int l in layers.Keys.ToList()) layers[l] = (layers[l].state, layers[l].time + Time.deltaTime * speed);
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [NonSerialized] Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float started;

        public void AddClip(AnimationClip c, string newName) { clips[newName] = c; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string clipName)
        {
            if (!clips.TryGetValue(clipName, out AnimationClip c) && (clip == null || clip.name != clipName)) return false;
            playing = c ?? clip;
            started = Time.time;
            return true;
        }
        /// <summary>
        /// Ignores fadeLength and starts the clip at once, unlike Unity, which fades it in.
        /// </summary>
        public void CrossFade(string clipName, float fadeLength = 0.3f) { Play(clipName); }
        public void Stop() { playing = null; }
        public bool isPlaying { get { return playing != null && Time.time - started < playing.length; } }
        public bool IsPlaying(string clipName) { return isPlaying && playing.name == clipName; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] float start = -1f, end = -1f, oneShotEnd = -1f;

        public void Play()
        {
            if (clip == null) return;
            start = Time.unscaledTime;
            end = start + clip.length;
        }
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            start = Time.unscaledTime + delay;
            end = start + clip.length;
        }
        public void PlayOneShot(AudioClip c)
        {
            if (c != null) oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + c.length);
        }
        public void Stop() { start = end = oneShotEnd = -1f; }
        // As in Unity, a sound still waiting out its delay counts as playing; it is heard once the delay is over.
        public bool isPlaying { get { return Sounding(-1f); } }
        internal bool audible { get { return Sounding(start); } }
        bool Sounding(float from)
        {
            float now = Time.unscaledTime;
            return isActiveAndEnabled && ((start >= 0 && now >= from && (loop || now < end)) || now < oneShotEnd);
        }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }
    }

    public class Shader : Object { }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        [NonSerialized] internal Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector(string property, Vector4 value) { vectors[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public Material sharedMaterial;
        [NonSerialized] Material instance;
        public Material material
        {
            get { return instance ?? (instance = sharedMaterial == null ? new Material() : new Material { color = sharedMaterial.color, shader = sharedMaterial.shader, mainTexture = sharedMaterial.mainTexture }); }
            set { instance = value; }
        }
        /// <summary>
        /// Holds only one material: the getter returns a one-element array and the setter keeps
        /// only the first, unlike Unity's full array.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
        /// <summary>
        /// True whenever the renderer is enabled and active, unlike Unity, where it means some
        /// camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.Soft;
    }

    public class Canvas : Behaviour { }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000, 600, 1000);
        /// <summary>
        /// Always straight up in this stub, unlike Unity, which samples the terrain's normal at
        /// that point.
        /// </summary>
        public Vector3 GetInterpolatedNormal(float x, float y) { return Vector3.up; }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();
        public float basemapDistance = 1000f;
        public float heightmapPixelError = 5f;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class EllipsoidParticleEmitter : Component
    {
        public bool emit;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Only logs the event and returns nothing, unlike Unity, which sends it and returns a
        /// result.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
