/*
 * Public stage part: Enter installs a fresh PublicStageLogic as the current one and loads the
 * stage scene; Quit stops and clears it, then calls back through the base Quit so the next part
 * can enter.
 */
using UnityEngine;

namespace Summary.GameLogic
{
    /// <summary>
    /// 公共舞台: entering starts the stage logic and loads its scene; quitting stops the stage.
    /// </summary>
    class PublicStageGamePart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_PublicStage"; } }

        public override void Enter(object data)
        {
            PublicStageLogic.Current = new PublicStageLogic();
            Debug.Log("===================加载场景Summary/Scenes/PublicStage");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Summary/Scenes/PublicStage");
        }

        public override void Quit(System.Action finishCb)
        {
            // Quit without an earlier Enter finds no current stage and only calls back.
            if (PublicStageLogic.Current != null)
            {
                PublicStageLogic.Current.Stop();
                PublicStageLogic.Current = null;
            }
            base.Quit(finishCb);
        }
    }
}
