/*
 * Two game parts that the parts manager enters and quits by key. The login part either reloads the
 * login-and-splash scene or opens a login page, and keeps that page in AppGlobal._loginPlugin,
 * where the player loop looks for it. The year-data part reads the signed-in user id from the app
 * bundle and asks LoadReport to load the report with exit and finish callbacks. On Windows it then
 * raises the graphics quality for the report. Its Quit undoes that quality change and calls back,
 * which lets the parts manager enter the next part.
 */
using Assets.YearEndSummaryApp.Scripts;
using GameProcess;
using Summary.GameLogic;
using UnityEngine;

namespace GameApp
{
    
    /// <summary>
    /// The login page lives in AppGlobal._loginPlugin, the same field the player loop reads to
    /// decide whether to ask for an account.
    /// </summary>
    class LoginGamePart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_Login"; } }
        /// <summary>
        /// A static property over AppGlobal._loginPlugin, so every LoginGamePart instance and the
        /// launcher see one shared page.
        /// </summary>
        static LoginPlugin.LoginPlugin myLoginPlugin { get { return AppGlobal._loginPlugin; } set { AppGlobal._loginPlugin = value; } }
        public override void Enter(object data)
        {
            // GetValue gives null when InitMeeting was never put in the bundle, so only the exact
            // string "1" takes the meeting branch.
            var meetingNo = Context.ApplicationContext.Instance.GetBundle().GetValue<string>("InitMeeting");//会议屏传入的数据
            if (meetingNo == "1")
            {
                // Android loads the _VR variant of the scene; every other platform, Windows
                // included, loads the plain one.
                if (Application.platform == RuntimePlatform.Android)
                {
                    Debug.Log("===================加载场景LoginAndSplashVideo_VR");
                    UnityEngine.SceneManagement.SceneManager.LoadScene("YearEndSummaryApp/Scenes/LoginAndSplashVideo_VR");
                }
                else
                {
                    Debug.Log("===================加载场景LoginAndSplashVideo");
                    UnityEngine.SceneManagement.SceneManager.LoadScene("YearEndSummaryApp/Scenes/LoginAndSplashVideo");
                }
                BS_GameCommon.CoroutineMgrUtil.Instance.StartCoroutine(DelayToOpenUI());
            }
            else
            {
                //避免后台进present进loginPart会因为之前断过一次网不进入游戏
                GameProcessor.Instance.BreakNet();
                // A page left from an earlier visit is closed and dropped, then the scene reloads;
                // with no page held, a fresh page opens and no scene is loaded.
                if (myLoginPlugin != null)
                {
                    myLoginPlugin.Quit();
                    myLoginPlugin = null;
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Debug.Log("===================加载场景LoginAndSplashVideo_VR");
                        UnityEngine.SceneManagement.SceneManager.LoadScene("YearEndSummaryApp/Scenes/LoginAndSplashVideo_VR");
                    }
                    else
                    {
                        Debug.Log("===================加载场景LoginAndSplashVideo");
                        UnityEngine.SceneManagement.SceneManager.LoadScene("YearEndSummaryApp/Scenes/LoginAndSplashVideo");
                    }
                    BS_GameCommon.CoroutineMgrUtil.Instance.StartCoroutine(DelayToOpenUI());
                }
                else
                {
                    OpenUI();
                }
            }
        }

        System.Collections.IEnumerator DelayToOpenUI()
        {
            yield return null;
        }

        void OpenUI()
        {
            // The new page is stored through the property before Initialize runs, so AppGlobal
            // already holds it while it opens; it gets null as data.
            myLoginPlugin = new LoginPlugin.LoginPlugin();
            myLoginPlugin.Initialize(null);
        }

        /// <summary>
        /// Leaves the login page open; the next Enter decides whether to close it.
        /// </summary>
        public override void Quit(System.Action finishCb)
        {
            if (finishCb != null)
            {
                finishCb();
            }
        }
    }
    /// <summary>
    /// 年报数据部分
    /// </summary>
    class YearDataGamePart : GameProcess.BaseGamePart
    {
        public override string Key { get { return "GamePart_YearData"; } }

        /// <summary>
        /// 转换画质
        /// </summary>
        private Assets.YearEndSummaryApp.Scripts.QualityLevel GetQualityLevel()
        {
            // Level is read on each call, e.g. HIGH gives Ultra; any value outside the three cases
            // gives None.
            switch (GameProcess.GraphicSetting.Level)
            {
                case GameProcess.GraphicLevel.LOW:
                    return Assets.YearEndSummaryApp.Scripts.QualityLevel.Lowest;
                case GameProcess.GraphicLevel.NORMAL:
                    return Assets.YearEndSummaryApp.Scripts.QualityLevel.Normal;
                case GameProcess.GraphicLevel.HIGH:
                    return Assets.YearEndSummaryApp.Scripts.QualityLevel.Ultra;
                default:
                    return Assets.YearEndSummaryApp.Scripts.QualityLevel.None;
            }

        }

        /// <summary>
        /// True only while ChangeQuality has itself switched HDR on, so RevertQuality turns off
        /// only what this part turned on.
        /// </summary>
        bool _supportsHDR;
        public override void Enter(object data)
        {
            Debug.Log("YearDataGamePart.Enter ");
            // BroadcastMsg runs this name's listeners synchronously, before the report is asked to
            // load.
            MessageHelper.BroadcastMsg("TaskFinishMsg_YearReport");
            // Null when no login has filled UserInfo.UserId; it is passed on to the report
            // unchanged.
            var userId = Context.ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.UserId");
            Debug.Log("UserId " + userId);
            Debug.Log("QualityLevel " + GetQualityLevel());
            // Load also hands OnExit to GameProcessor.ExitYearReport before it starts loading the
            // report scene.
            LoadReport.Instance.Load(new LoadReportParams
            {
                UserId = userId,
                OnExit = () =>
                {
                    Debug.Log("YearDataGamePart OnExit ");
                    // ChangeGamePart quits this part first, which reverts the quality, and enters
                    // personal space once that quit calls back.
                    GameProcessor.Instance.PartsMgr.ChangeGamePart("GamePart_PersonalSpace");
                },
                OnFinishReport = () => {
                    Debug.Log("YearDataGamePart OnFinishReport GUIDE_DO_YEARDAT_COMPLETED");
                    MessageHelper.BroadcastMsg("GUIDE_DO_YEARDAT_COMPLETED");
                },
                QualityLevel = GetQualityLevel()
            });
            ChangeQuality();
        }

        public override void Quit(System.Action finishCb)
        {
            RevertQuality();
            // Listeners of this name run on every quit, in addition to any run from
            // OnFinishReport.
            MessageHelper.BroadcastMsg("GUIDE_DO_YEARDAT_COMPLETED");
            if (finishCb != null)
            {
                finishCb();
            }
        }

        /// <summary>
        /// 设置画质
        /// </summary>
        private void ChangeQuality()
        {
            // Only a Windows player or editor at quality level 0 is raised, to level 1, and the
            // graphics pipeline is set to that level's pipeline; levels 1 and above are left
            // alone.
            if (IsCanModifyQuality() && QualitySettings.GetQualityLevel() == 0)
            {
                QualitySettings.SetQualityLevel(1);
                UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset = QualitySettings.renderPipeline;

                var pipe = UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset as UnityEngine.Rendering.Universal.UniversalRenderPipelineAsset;
                // HDR is switched on and marked only when it was off, so a pipeline that already
                // had HDR keeps it after the revert.
                if (pipe != null && !pipe.supportsHDR)
                {
                    pipe.supportsHDR = true;
                    _supportsHDR = true;
                }
            }
        }
        /// <summary>
        /// 回退画质
        /// </summary>
        private void RevertQuality()
        {
            // On Windows, RefreshCommon resets the level to (int)GraphicSetting.Level even when
            // ChangeQuality changed nothing, e.g. NORMAL gives level 1.
            if (IsCanModifyQuality())
            {
                if (_supportsHDR)
                {
                    // HDR is turned off on the pipeline that is current at quit, before
                    // RefreshCommon assigns the pipeline of the restored level.
                    var pipe = UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset as UnityEngine.Rendering.Universal.UniversalRenderPipelineAsset;
                    if (pipe != null)
                    {
                        pipe.supportsHDR = false;
                    }
                    _supportsHDR = false;
                }
                GraphicSetting.RefreshCommon();
            }

        }

        /// <summary>
        /// 是否可以修改画质
        /// </summary>
        private bool IsCanModifyQuality()
        {
            // Android and every other platform give false, so quality is never touched there.
            var isPc = Application.platform == RuntimePlatform.WindowsPlayer;
            isPc = isPc || Application.platform == RuntimePlatform.WindowsEditor;
            return isPc;
        }
    }
}
