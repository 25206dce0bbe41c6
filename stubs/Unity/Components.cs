// Stand-in for the Unity engine (Camera, Canvas, Animator, ParticleSystem, renderers, audio), so the game's scripts run without Unity.
// These keep their state and play nothing.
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
    }


    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }


    // ---------------- Animator ----------------


    // Plays nothing.
    public class Animator : Behaviour
    {
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { }
        public void SetBool(int id, bool value) { }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(StringToHash(stateName), layer, 0f); }
        public void Rebind() { }
    }

    // ---------------- ParticleSystem ----------------
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
        public void Emit(int count) { }
    }

    // ---------------- renderers ----------------
    public class Renderer : Component
    {
        Material _material;
        public Material material { get { return _material ?? (_material = new Material { name = name }); } set { _material = value; } }
    }
    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    // ---------------- audio ----------------
    // A blank clip: it has a name and no samples.
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }


    // Plays nothing: a clip "plays" for its length (a blank clip ends at once) or until stopped when looping.
    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float startTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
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
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
