using System.Collections;
using BS_GameCommon;
using UnityEngine;

namespace BS.GameScene
{
    /// <summary>
    /// 场景服务: leaving its init state through SafeQueue starts its fallback coroutine.
    /// </summary>
    public static class GameSceneService
    {
        static string _state = "Init";

        public static void SafeQueueQueue()
        {
            Debug.Log("GameSceneService " + _state + "->SafeQueue");
            _state = "SafeQueue";
            CoroutineMgrUtil.Instance.StartCoroutine(Fallback());
        }

        static IEnumerator Fallback()
        {
            yield return null;
            Debug.Log("GameSceneService fallback");
        }
    }
}
