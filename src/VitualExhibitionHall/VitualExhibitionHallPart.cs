using UnityEngine;

namespace VitualExhibitionHall
{
    /// <summary>
    /// 虚拟展厅: its content is not in this program; entering loads its scene.
    /// </summary>
    class VitualExhibitionHallPart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_VitualExhibitionHall"; } }

        public override void Enter(object data)
        {
            Debug.Log("===================加载场景VitualExhibitionHall/Scenes/VitualExhibitionHall");
            UnityEngine.SceneManagement.SceneManager.LoadScene("VitualExhibitionHall/Scenes/VitualExhibitionHall");
        }
    }
}
