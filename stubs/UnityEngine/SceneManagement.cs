// Stand-in for the Unity engine: scene loading. Scenes are not written: a load takes place on the
// next frame, and the host builds the scene's objects on sceneLoaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Queue<(string name, LoadSceneMode mode, AsyncOperation op)> Pending = new Queue<(string, LoadSceneMode, AsyncOperation)>();
        static Scene _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static bool HasPending
        {
            get { return Pending.Count > 0; }
        }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Pending.Enqueue((sceneName, mode, op));
            return op;
        }

        /// <summary>
        /// A Single load destroys the objects of the scene before, but those kept with DontDestroyOnLoad.
        /// </summary>
        internal static void LoadPending()
        {
            while (Pending.Count > 0)
            {
                var (name, mode, op) = Pending.Dequeue();
                if (mode == LoadSceneMode.Single)
                {
                    GameObject.All.FindAll(go => !go.keepOnLoad && go.transform.parent == null).ForEach(go => go.Destroy());
                    _active = new Scene { name = name };
                }
                Debug.Log("Scene loaded: " + name);
                sceneLoaded?.Invoke(new Scene { name = name }, mode);
                op.isDone = true;
            }
        }
    }
}
