using UnityEngine;

namespace PersonalSpace.GameLogic
{
    /// <summary>
    /// 个人空间: its content is not in this program; entering loads its scene.
    /// </summary>
    class PersonalSpaceGamePart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_PersonalSpace"; } }

        public override void Enter(object data)
        {
            Debug.Log("===================加载场景PersonalSpace/Scenes/PersonalSpace");
            UnityEngine.SceneManagement.SceneManager.LoadScene("PersonalSpace/Scenes/PersonalSpace");
        }
    }
}
