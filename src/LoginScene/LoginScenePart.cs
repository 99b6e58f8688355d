using UnityEngine;

namespace LoginScene
{
    /// <summary>
    /// 登录场景: its content is not in this program; entering loads its scene.
    /// </summary>
    class LoginScenePart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_LoginScene"; } }

        public override void Enter(object data)
        {
            Debug.Log("===================加载场景LoginScene/Scenes/LoginScene");
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene/Scenes/LoginScene");
        }
    }
}
