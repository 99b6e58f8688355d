using UnityEngine;

namespace MinecraftStage
{
    /// <summary>
    /// Minecraft 舞台: its content is not in this program; entering loads its scene.
    /// </summary>
    class MinecraftPart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_Minecraft"; } }

        public override void Enter(object data)
        {
            Debug.Log("===================加载场景MinecraftStage/Scenes/MinecraftStage");
            UnityEngine.SceneManagement.SceneManager.LoadScene("MinecraftStage/Scenes/MinecraftStage");
        }
    }
}
