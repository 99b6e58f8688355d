/*
 * Handles login and then opens the main UI. Awake picks a path by platform: the editor shows the
 * login plugin, a Windows player tries a key from the command line, and mobile players skip the
 * login page. When a login succeeds, user data goes into the shared UserInfoModel. The OnLoginOK
 * coroutine waits for that model, copies it into the application context bundle, starts the
 * game-server handle and fetches the user. A server failure is shown as a tip, but the main UI
 * still opens one second later.
 */
#region

using System;
using System.Collections;
using System.Linq;
using Context;
using LearningSpace_loginModel;
using RalreLio.NetPack;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using VLAuthorization;

#endregion

namespace Assets.YearEndSummaryApp.Scripts
{
    public class LoginAndSplashVideo : MonoBehaviour
    {
        public VideoClip _videoClip;
        public VideoPlayer _videoPlayer;
        public RawImage _videoImage;
        public RenderTexture _videoRenderTexture;
        public Text txtTips;
        public GameObject mainUi;

        private void Awake()
        {
            // Prepare runs before any branch can return, so the video player starts loading on
            // every platform.
            _videoPlayer.Prepare();
            
            // In the editor the login page is always shown, and command-line arguments are not
            // read.
            if (Application.isEditor)
            {
                SetLoginPage(true);
                return;
            }

            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                {
                    var args = Environment.GetCommandLineArgs();
                    var log = args.Aggregate("CommandLineArgs : ", (a, b) => a + " , " + b);
                    Debug.Log($"Length = {args.Length}; {log}");
                    // Exactly two arguments means the executable path plus one key. For example,
                    // [app.exe, abc] logs in with abc. Any other count, or a blank key, falls
                    // through to the login page.
                    if (args.Length == 2 && !string.IsNullOrWhiteSpace(args[1]))
                    {
                        // On success the plugin is closed and OnLoginOK waits for the user model;
                        // on failure the login page is shown instead.
                        AppGlobal.LoginByUcKey(args[1], success =>
                        {
                            if (success)
                            {
                                SetLoginPage(false);
                                StartCoroutine(OnLoginOK());
                            }
                            else
                            {
                                SetLoginPage(true);
                            }
                        });
                        return;
                    }

                    SetLoginPage(true);
                    break;
                }
                // Mobile players skip the login page and wait for a user model. Platforms not
                // listed in this switch do nothing in Awake.
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    SetLoginPage(false);
                    StartCoroutine(OnLoginOK());
                    return;
            }
        }

        /// <summary>
        /// Hiding quits the shared plugin and drops it, so a later call creates a new one. Showing
        /// creates and initialises the plugin only when none exists, then subscribes
        /// OnLoginSuccessEvent to its success event.
        /// </summary>
        private void SetLoginPage(bool visible)
        {
            if (!visible)
            {
                if (AppGlobal._loginPlugin != null)
                {
                    AppGlobal._loginPlugin.Quit();
                    AppGlobal._loginPlugin = null;
                }
                return;
            }
            if (AppGlobal._loginPlugin == null)
            {
                AppGlobal._loginPlugin = new LoginPlugin.LoginPlugin();
                AppGlobal._loginPlugin.Initialize(null);
            }
            AppGlobal._loginPlugin.OnLoginSuccess += OnLoginSuccessEvent;
        }

        public static void LoadReport()
        {
            // Single mode unloads the current scenes once the new scene has loaded.
            SceneManager.LoadSceneAsync("YearEndSummaryApp/Scenes/PersonageLogin", LoadSceneMode.Single);
        }

        private void OnLoginSuccessEvent()
        {
            // Builds the model from values the login stored in the context bundle. DepartmentName,
            // JoinDate and Sex start as fixed values; UserName, JoinDate and Sex are overwritten
            // if the extension-data request answers.
            UserInfoModel.Set(new UserInfoModel()
            {
                AccessToken = ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.AccessToken"),
                MacKey = ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.MacKey"),
                UserName = ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.UserName"),
                UserId = ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.UserId"),
                ServerTime = ApplicationContext.Instance.GetBundle().GetValue<DateTime>("UserInfo.ServerTime"),
                RefreshToken = ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.RefreshToken"),
                OrgName = ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.OrgName"),
                DepartmentName = "工程院",
                JoinDate = "2015-09-01",
                Sex = 0,
            });
            
            LoginModel.Instance.GetExtentData(UserInfoModel.Get().UserId, json =>
            {
                UserInfoModel.Get().UserName = json["real_name"].AsString;
                // NickName is also written here, so the bundle holds the real name even if this
                // reply arrives after OnLoginOK has stored the earlier name.
                ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", UserInfoModel.Get().UserName);

                UserInfoModel.Get().JoinDate = json["ext_info"]["joindate"].AsString;
                // A gender that is not a number leaves Sex at 0.
                UserInfoModel.Get().Sex = int.TryParse(json["gender"].AsString, out var sex) ? sex : 0;
            }, error => { Debug.LogError(error?.ToJson()); });


            // Stores the server-minus-local clock offset in whatever unit ConvertDateTimeToInt
            // returns. For example, server 1000 and local 990 give 10.
            GuideNetHandle.time = NetCore.Tools.PackTools.ConvertDateTimeToInt(UserInfoModel.Get().ServerTime) -
                                  NetCore.Tools.PackTools.ConvertDateTimeToInt(DateTime.Now);

            // The coroutine is started without waiting for the extension-data reply.
            StartCoroutine(OnLoginOK());
        }

        private bool HasUserInfo()
        {
            return UserInfoModel.Get() != null;
        }

        private void LoginError(string err)
        {
            Debug.LogError(err);
            txtTips.gameObject.SetActive(true);
            txtTips.text = err;
        }

        private IEnumerator OnLoginOK()
        {
            // Suspends until UserInfoModel.Set has stored a model; the condition is checked once
            // per frame.
            yield return new WaitUntil(HasUserInfo);

            var model = UserInfoModel.Get();
            if (model == null)
            {
                LoginError("系统登录错误");
                yield break;
            }

            Debug.Log(model.UserName + " 用户已登录");

            #region 保存信息到bundle里

            // Copies the model into the shared bundle so other code can read the login values by
            // key.
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", model.UserName);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.AccountType", 1);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.AccessToken", model.AccessToken);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.MacKey", model.MacKey);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.RefreshToken", model.RefreshToken);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.ServerTime", model.ServerTime);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.ExpiresAt", null);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserName", model.UserName);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", model.UserId);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.OrgName", model.OrgName);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UCHost", "auth.example");
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.Gender", model.Sex.ToString());

            #endregion

            
            // Authorization is set up only on mobile players, using the model's tokens, the server
            // time and the local time.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    Authorization.Instance.Init(model.AccessToken, model.MacKey, model.ServerTime, DateTime.Now);
                    break;
            }
            yield return GuideNetHandle.Init();
            if (GuideNetHandle.InitSucceed)
            {
                // ok starts as true, so if GetUser finishes without calling its callback, the
                // fetch counts as a success.
                var ok = true;
                var err = string.Empty;
                yield return GuideNetHandle.GetUser((b, s) =>
                {
                    ok = b;
                    err = s;
                });
                if (ok)
                {
                    InitReport();
                }
                else
                {
                    // On failure the message is shown, then after one second the main UI still
                    // opens.
                    LoginError("游戏服务器连接失败," + err);
                    yield return new WaitForSeconds(1);
                    InitReport();
                }
            }
            else
            {
                // A failed handle setup takes the same show-wait-continue path as a failed user
                // fetch.
                LoginError("读取游戏服务器配置失败");
                yield return new WaitForSeconds(1);
                InitReport();
            }
        }

        private void InitReport()
        {
            Debug.Log("InitReport");
            // MachineTest is set up before the main UI becomes visible.
            MachineTest.Init();
            ShowMainUI();
        }

        private void ShowMainUI()
        {
            Debug.Log("ShowMainUI");
            mainUi.SetActive(true);
            var bundle = ApplicationContext.Instance.GetBundle();
            if (bundle != null)
            {
                var isOrg = bundle.GetValue<bool>("UserInfo.IsOrg");
                // The report button is hidden unless the bundle's IsOrg value is true.
                if (!isOrg)
                {
                    // Find looks up BtnReport under mainUi; if it is absent, nothing is hidden.
                    var btnReport = mainUi.transform.Find("BtnReport");
                    if (btnReport != null)
                    {
                        btnReport.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
