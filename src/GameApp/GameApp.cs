/*
 * Unity calls Init once after the first scene loads, which is the attribute's default timing. Init
 * sets up the GameProcessor singleton, registers nine game parts with its parts manager and
 * switches to the part named "GamePart_Login".
 */
using GameProcess;
using MeetingStage;
using MinecraftStage;
using PersonalSpace.GameLogic;
using Summary.GameLogic;
using UnityEngine;
using VitualExhibitionHall;
using KTVSpace;
using LoginScene;

namespace GameApp
{
    class GameApp : MonoBehaviour
    {
        [RuntimeInitializeOnLoadMethod()]
        static void Init()
        {
            GameProcessor.Instance.Init();

            GameProcessor.Instance.PartsMgr.RegisterGamePart(new PublicStageGamePart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new YearDataGamePart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new PersonalSpaceGamePart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new MeetingGamePart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new KTVSpacePart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new LoginScenePart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new LoginGamePart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new VitualExhibitionHallPart());
            GameProcessor.Instance.PartsMgr.RegisterGamePart(new MinecraftPart());

            // The switch is made by name and only after every part above has been registered.
            GameProcessor.Instance.PartsMgr.ChangeGamePart("GamePart_Login");
        }
    }
}
