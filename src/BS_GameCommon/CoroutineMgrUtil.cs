using UnityEngine;

namespace BS_GameCommon
{
    /// <summary>
    /// Runs coroutines for code that has no MonoBehaviour of its own, on "CoroutineInstance",
    /// which is kept across scenes and made again once destroyed.
    /// </summary>
    public class CoroutineMgrUtil : MonoBehaviour
    {
        static CoroutineMgrUtil _instance;

        public static CoroutineMgrUtil Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("CoroutineInstance");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<CoroutineMgrUtil>();
                }
                return _instance;
            }
        }
    }
}
