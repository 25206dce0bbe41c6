// Stand-in for the Unity engine (UnityEngine.SceneManagement), so the game's scripts run without Unity.
// Scenes are built by the builders the host registers with Engine.RegisterScene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        readonly string _name;
        internal Scene(string name) { _name = name ?? ""; }
        public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return (_name ?? "").GetHashCode(); }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(Scene s) { try { sceneLoaded?.Invoke(s, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); } }

        // As Unity: a load asked for during a frame happens when the frame ends.
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
