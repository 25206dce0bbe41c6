// Stand-in for the Unity engine (UnityEngine.SceneManagement), so the game's scripts run without Unity.
// Scenes are built by the builders the host registers with Engine.RegisterScene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string _name;
        readonly int _index;
        internal Scene(string name, int index) { _name = name ?? ""; _index = index >= 0 ? index : Engine.SceneIndex(name); }
        public string name { get { return _name ?? ""; } }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool isLoaded { get { return _name != null && _name == Engine.activeScene; } }
        public bool IsValid() { return !string.IsNullOrEmpty(_name); }
        public GameObject[] GetRootGameObjects() { var l = new System.Collections.Generic.List<GameObject>(); foreach (var r in Engine.Roots) if (r.scene.name == _name) l.Add(r); return l.ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return (_name ?? "").GetHashCode(); }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        internal static void RaiseSceneLoaded(Scene s) { try { sceneLoaded?.Invoke(s, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); } }

        public static Scene GetActiveScene() { return new Scene(Engine.activeScene, Engine.activeSceneIndex); }
        public static Scene GetSceneByName(string name) { return new Scene(name, -1); }
        public static Scene GetSceneAt(int index) { return GetActiveScene(); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(Engine.SceneName(index), index); }
        public static bool SetActiveScene(Scene scene) { return scene.name == Engine.activeScene; }
        // As Unity: a load asked for during a frame happens when the frame ends.
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(Engine.SceneName(sceneBuildIndex) ?? "#" + sceneBuildIndex); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.LoadSceneAsync(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadSceneAsync(Engine.SceneName(sceneBuildIndex) ?? "#" + sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(sceneBuildIndex); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
