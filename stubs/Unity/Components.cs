// Stand-in for the Unity engine (Camera, Canvas, Animator, ParticleSystem, renderers, audio), so the game's scripts run without Unity.
// These keep their state and play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        // The camera tagged MainCamera; one is made at the scene's root when the scene has none.
        public static Camera main
        {
            get
            {
                var cam = Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
                if (cam != null) return cam;
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                return go.AddComponent<Camera>();
            }
        }
        public static Camera current { get { return main; } }
        public float depth { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        // Screen and world are the same plane here.
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return WorldToViewportPoint(p); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return ViewportToWorldPoint(p); }
        public void Render() { }
    }


    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Canvas rootCanvas { get { Canvas c = this; for (var t = transform.parent; t != null; t = t.parent) { var x = t.gameObject.Lookup(typeof(Canvas)) as Canvas; if (x != null) c = x; } return c; } }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }


    // ---------------- Animator ----------------


    public struct AnimatorStateInfo
    {
        internal int hash;
        public float normalizedTime { get; internal set; }
        public float length { get { return 1f; } }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == hash || Animator.StringToHash("Base Layer." + name) == hash; }
        public bool IsTag(string tag) { return false; }
    }

    // Keeps its parameters and the state last played; plays nothing.
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                lock (names) names[(int)h] = name;
                return (int)h;
            }
        }

        internal override void OnCloned() { parameters = new Dictionary<int, object>(parameters); }

        public float speed { get; set; } = 1f;
        /// <summary>The name of the state last played (Play/PlayInFixedTime/CrossFade), or null.</summary>

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { parameters[id] = false; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return parameters.TryGetValue(id, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return parameters.TryGetValue(id, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return parameters.TryGetValue(id, out var v) && v is float f ? f : 0f; }
        /// <summary>True when the trigger was set and not reset (this stand-in never consumes triggers).</summary>
        public bool IsTriggerSet(string name) { return GetBool(StringToHash(name)); }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { stateHash = stateNameHash; }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(StringToHash(stateName), layer, 0f); }
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = 0f) { Play(stateNameHash, layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0f) { Play(stateName, layer, normalizedTime); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, 0f); }
        public void Rebind() { parameters.Clear(); stateHash = 0; }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = stateHash, normalizedTime = 1f }; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public int GetLayerIndex(string layerName) { return 0; }
        public void SetLayerWeight(int layerIndex, float weight) { }
        public float GetLayerWeight(int layerIndex) { return 1f; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
        public bool IsPlaying(string name) { return isPlaying; }
    }

    // ---------------- ParticleSystem ----------------
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax;
            public MinMaxCurve(float constant) { this.constant = constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float v) { return new MinMaxCurve(v); }
        }
        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public MinMaxGradient(Color c) { color = colorMin = colorMax = c; }
            public MinMaxGradient(Color min, Color max) { color = max; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
            public MinMaxCurve startRotation { get { return ps.startRotation; } set { ps.startRotation = value; } }
            public MinMaxCurve startDelay { get { return ps.startDelay; } set { ps.startDelay = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return ps.rateOverTime.constant; } set { ps.rateOverTime = value; } }
        }

        bool playing, paused;
        internal bool emissionEnabled = true;
        internal MinMaxCurve rateOverTime = 10f;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float simulationSpeed { get; set; } = 1f;
        public float playbackSpeed { get { return simulationSpeed; } set { simulationSpeed = value; } }
        public MinMaxCurve startLifetime { get; set; } = 5f;
        public MinMaxCurve startSpeed { get; set; } = 5f;
        public MinMaxCurve startSize { get; set; } = 1f;
        public MinMaxCurve startRotation { get; set; }
        public MinMaxCurve startDelay { get; set; }
        public MinMaxGradient startColor { get; set; } = Color.white;
        public int maxParticles { get; set; } = 1000;
        public float time { get; set; }
        public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
        public float emissionRate { get { return rateOverTime.constant; } set { rateOverTime = value; } }
        /// <summary>Particles emitted with Emit since the last Clear (nothing is simulated).</summary>
        public int particleCount { get; private set; }
        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool IsAlive() { return playing; }
        public bool IsAlive(bool withChildren) { return playing; }

        IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.playing = true; p.paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var p in Systems(withChildren)) { p.playing = false; p.paused = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.particleCount = 0; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.playing) p.paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var p in Systems(withChildren)) p.particleCount = 0; }
        public void Emit(int count) { particleCount = Math.Min(maxParticles, particleCount + Math.Max(0, count)); }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    // ---------------- renderers ----------------
    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material material { get { return _material ?? (_material = new Material { name = name }); } set { _material = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new[] { material }; } set { material = value != null && value.Length > 0 ? value[0] : null; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    // ---------------- audio ----------------
    // A blank clip: it has a name and no samples.
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get { return 0; } }
        public int channels { get { return 1; } }
        public int frequency { get { return 44100; } }
        public bool LoadAudioData() { return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 }; }
    }


    // Plays nothing: a clip "plays" for its length (a blank clip ends at once) or until stopped when looping.
    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float startTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public int priority { get; set; } = 128;
        /// <summary>The clip last given to PlayOneShot (host's view of what sounded).</summary>
        public AudioClip lastOneShot { get; private set; }
        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (loop) return true;
                return clip != null && Time.realtimeSinceStartup - startTime < clip.length;
            }
        }
        public void Play() { playing = true; paused = false; startTime = Time.realtimeSinceStartup; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayScheduled(double time) { Play(); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
