using UnityEngine;

namespace MeetingStage
{
    /// <summary>
    /// 会议: its content is not in this program; entering loads its scene.
    /// </summary>
    class MeetingGamePart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_Meeting"; } }

        public override void Enter(object data)
        {
            Debug.Log("===================加载场景MeetingStage/Scenes/MeetingStage");
            UnityEngine.SceneManagement.SceneManager.LoadScene("MeetingStage/Scenes/MeetingStage");
        }
    }
}
