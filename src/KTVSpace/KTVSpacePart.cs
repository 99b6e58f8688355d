using UnityEngine;

namespace KTVSpace
{
    /// <summary>
    /// KTV: its content is not in this program; entering loads its scene.
    /// </summary>
    class KTVSpacePart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_KTVSpace"; } }

        public override void Enter(object data)
        {
            Debug.Log("===================加载场景KTVSpace/Scenes/KTVSpace");
            UnityEngine.SceneManagement.SceneManager.LoadScene("KTVSpace/Scenes/KTVSpace");
        }
    }
}
