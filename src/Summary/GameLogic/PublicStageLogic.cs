using UnityEngine;

namespace Summary.GameLogic
{
    /// <summary>
    /// 公共舞台逻辑: the running stage; its content is not in this program.
    /// </summary>
    public class PublicStageLogic
    {
        public static PublicStageLogic Current { get; set; }

        public bool IsRunning { get; private set; } = true;

        public void Stop()
        {
            IsRunning = false;
            Debug.Log("PublicStageLogic Stop");
        }
    }
}
