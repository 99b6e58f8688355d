/*
 * Static helpers shared by the app. They hold global session state, destroy named scene objects on
 * exit, add signed keys to outgoing URLs, read files from StreamingAssets in coroutines, and run
 * the login-by-key flow. LoginByUcKey fills UserInfoModel, stores the server clock offset in
 * GuideNetHandle.time and initialises Authorization.Instance, which GetUcKey then uses to sign the
 * Authorization line it encodes. QuitApp undoes a session: it shuts the login plugin, destroys a
 * fixed list of GameObjects by name, clears the user and stops the current stage.
 */
using Assets.YearEndSummaryApp.Scripts;
using BS.GameScene;
using LearningSpace_loginModel;
using LitJson;
using LoginPlugin;
using NetCore.Tools;
using nd;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using VLAuthorization;
using Authorization = VLAuthorization.Authorization;

namespace Assets.YearEndSummaryApp.Scripts
{
    /// <summary>
    /// 全局内容管理类
    /// </summary>
    public static class AppGlobal
    {
        /// <summary>
        /// uckey
        /// </summary>
        public static string UcKeyValue;

        /// <summary>
        /// Set elsewhere; QuitApp calls Quit on it and then clears it, so a second QuitApp call
        /// skips the plugin.
        /// </summary>
        public static LoginPlugin.LoginPlugin _loginPlugin;

        public static void Delete(string objName)
        {
            // GameObject.Find returns only active objects, so an inactive object with this name is
            // left in place, and a missing one is ignored.
            GameObject obj = GameObject.Find(objName);
            if (obj == null)
            {
                return;
            }
            // DestroyImmediate removes the object at once rather than at the end of the frame, so
            // a later Find in the same call no longer sees it.
            UnityEngine.Object.DestroyImmediate(obj);
            Debug.Log("Delete " + objName);
        }

        static float _startupTime = Time.realtimeSinceStartup;
        public static void LogStepTime(string msg)
        {
            // Logs the seconds since the previous call and then moves the mark. For example, a
            // mark at 2.0 and a call at 2.5 log 0.5, and the mark becomes 2.5.
            Debug.Log($"性能-{msg},耗时：{Time.realtimeSinceStartup - _startupTime}");
            _startupTime = Time.realtimeSinceStartup;
        }

        public static bool IsMTV=false;// 是否是语音模式
        public static readonly int Year = 2021;

        public static void QuitApp()
        {
            if (_loginPlugin != null)
            {
                _loginPlugin.Quit();
                _loginPlugin = null;
            }
            Delete("[Debug Updater]");
            Delete("HTTP Update Delegator");
            Delete("ResourceManager");
            Delete("RalreLio.CustomDataMgr");
            Delete("RalreLio.PaperReportMgrManager");
            Delete("CoroutineInstance");
            Delete("Number3DPool");
            Delete("AnnalReport2020");
            Delete("2020NewPaper");
            Delete("AudioBgManager");
            Delete("AudioSpeekManager");
            Delete("[DOTween]");
            UserInfoModel.Set(null);
            ClearLoginCache();
            NDFaceSDK.UninitSDK();
            DeleteUShow();

            GameSceneService.SafeQueueQueue();//退出init->SafeQueue，会创建回退协程
            if (Summary.GameLogic.PublicStageLogic.Current != null)
            {
                Summary.GameLogic.PublicStageLogic.Current.Stop();
                Summary.GameLogic.PublicStageLogic.Current = null;
            }
        }

        /// <summary>
        /// 仅清理登录用gameobject
        /// </summary>
        public static void ClearLoginCache()
        {
            Delete("InputFieldMonitor");
            Delete("NdGuiRoot(Clone)");
            Delete("NdGui3dCanvas");
            Delete("UIRoot(Clone)");
        }

        public static void DeleteUShow()
        {
            Delete("RoleGo");
        }

        /// <param name="source">需要加密的原字符串</param>
        /// <param name="encode">编码</param>
        /// <returns>base64(加密过后的字符串)</returns>
        public static string EncodeBase64(Encoding encode, string source)
        {
            byte[] bytes = encode.GetBytes(source);
            try
            {
                return Convert.ToBase64String(bytes);
            }
            catch
            {
                return source;
            }
        }

        public static string GetGameUrl(string url, string host = "games.example")
        {
            // Adds the key as a further query parameter, so url must already carry a query:
            // "...?id=1" becomes "...?id=1&uckey=<key>".
            return url + "&uckey=" + GetUcKey(host);
        }

        public static string GetLettoryUrl(string url, string host = "games.example")
        {
            // Appends the bare key with no parameter name, so any parameter name has to be at the
            // end of url already.
            return url + GetUcKey(host);
        }



        public static string GetUcKey(string host)
        {
            // The signature is built for a GET on the path "/" at host, using the state that
            // LoginByUcKey set up in Authorization.Instance.
            string header = Authorization.Instance.GetAuthorization("Get", "/", host);
            string urlStr = "Authorization: " + header + ",request_uri=\"/\",host=\"" + host + "\"";
            // The resulting line, for example Authorization:
            // <header>,request_uri="/",host="<host>", is encoded as UTF-8 bytes and then as
            // Base64.
            return AppGlobal.EncodeBase64(Encoding.UTF8, urlStr);
        }

        /// <summary>
        /// 获取配置文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static IEnumerator GetConfigFile(string path, Action<string> callback)
        {
            string url = $"file://{Application.streamingAssetsPath}/{path}";

            if (string.IsNullOrWhiteSpace(url))
            {
                callback?.Invoke(string.Empty);
                yield break;
            }
            Debug.Log($"读取配置文件：{url}");

            using UnityWebRequest request = new UnityWebRequest(url);
            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            // The text is passed on without checking request.error, and the callback runs at the
            // end of the frame; GuideNetHandle.Init treats blank text as a missing file.
            string data = request.downloadHandler.text;
            yield return new WaitForEndOfFrame();
            callback?.Invoke(data);
        }

        public static IEnumerator GetScene(string path, Action<AssetBundle> callback)
        {
            string url = "file://" + Application.streamingAssetsPath + "/" + path;

            if (string.IsNullOrWhiteSpace(url))
            {
                callback?.Invoke(null);
                yield break;
            }

            Debug.Log($"读取AssetBundle文件：{url}");

            using var request = UnityWebRequestAssetBundle.GetAssetBundle(url);
            yield return request.SendWebRequest();

            // On any error the callback gets null and no bundle is read.
            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.Log(request.error);
                callback?.Invoke(null);
                yield break;
            }

            // The bundle, if any, stays loaded until the caller unloads it; a handler of another
            // type also yields null.
            AssetBundle assetBundle = (request.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
            callback?.Invoke(assetBundle);
        }

        /// <summary>
        /// 用uckey登录
        /// </summary>
        /// <param name="ucKey"></param>
        /// <param name="callback"></param>
        public static void LoginByUcKey(string ucKey, Action<bool> callback)
        {
            if (string.IsNullOrEmpty(ucKey))
            {
                // Without a key, one is made by signing for the gateway host. It is Base64 like
                // any passed key, so the decode below applies to both.
                ucKey = GetUcKey("gateway.example");
            }
            ucKey = LoginModel.DecodeBase64(ucKey);
            // The decoded text is kept in UcKeyValue before login starts, whether or not login
            // later succeeds.
            UcKeyValue = ucKey;
            // Steps run in order inside nested callbacks: LoginModel init, key login, user record,
            // config copy, clock offset, Authorization init, then extended user data.
            // callback(true) fires only after the last step, and callback(false) fires when either
            // request fails.
            LoginModel.Instance.Init(() =>
            {
                LoginModel.Instance.LoginByUcKey(ucKey, data =>
                {
                    UserInfoModel.Set(new UserInfoModel()
                    {
                        AccessToken = data["access_token"].AsString,
                        MacKey = data["mac_key"].AsString,
                        UserName = data["user_name"].AsString,
                        UserId = data["user_id"].AsString,
                        ServerTime = Convert.ToDateTime(data["server_time"].AsString),
                        RefreshToken = data["refresh_token"].AsString,
                        OrgName = data["org_name"].AsString,
                        DepartmentName = data["account_type"].AsString
                    });

                    CopyConfig();

                    var path = Path.Combine(Application.dataPath, "Plugins/x86_64");
                    Debug.Log("yuntu-path:" + path);

                    // Offset between the server clock and the local clock in PackTools units. For
                    // example, a server value of 1005 and a local value of 1000 give 5, which
                    // GuideNetHandle adds to every later local timestamp.
                    RalreLio.NetPack.GuideNetHandle.time =
                        PackTools.ConvertDateTimeToInt(UserInfoModel.Get().ServerTime)
                        - PackTools.ConvertDateTimeToInt(System.DateTime.Now);
                    // Authorization gets the token, the mac key and both clock readings; GetUcKey
                    // and the signed URLs built from it use this state.
                    Authorization.Instance.Init(UserInfoModel.Get().AccessToken, UserInfoModel.Get().MacKey,
                        UserInfoModel.Get().ServerTime, System.DateTime.Now);
                    LoginModel.Instance.GetExtentData(UserInfoModel.Get().UserId, json =>
                    {
                        // The login user_name is replaced by real_name from the extended data, and
                        // that value is what the next line stores as the nickname.
                        UserInfoModel.Get().UserName = json["real_name"].AsString;
                        //用户昵称同步给uShow
                        Context.ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", UserInfoModel.Get().UserName);
                        //修复显示废弃的0000-00-00时间导致ios显示1900-01-01（出错成1601），对应uShowVR上的显示修改
                        UserInfoModel.Get().JoinDate = json["ext_info"]["joindate"].AsString;
                        // A gender that is not a number leaves Sex at 0.
                        UserInfoModel.Get().Sex = int.TryParse(json["gender"].AsString, out var sex) ? sex : 0;
                        callback(true);
                    }, error =>
                    {
                        callback(false);
                        Debug.LogError(error.ToJson());
                    });
                }, error =>
                {
                    callback(false);
                    Debug.LogError(error.ToJson());
                });
            }, UCVersion.UC2015);
        }

        /// <summary>
        /// 复制配置
        /// </summary>
        static void CopyConfig()
        {
            // Moves CloudServer.ini from StreamingAssets into Plugins/x86_64, replacing any old
            // copy; the source is deleted, so later runs keep the copy already moved.
            var sourceFile = Path.Combine(Application.streamingAssetsPath, "CloudServer.ini");
            var config = Path.Combine(Application.dataPath, "Plugins/x86_64/CloudServer.ini");
            //删除旧文件
            if (File.Exists(config) && File.Exists(sourceFile))
            {
                // File.Copy without overwrite throws when the target exists, so the old copy is
                // removed first, but only if a new source is there to replace it.
                File.Delete(config);
            }

            if (File.Exists(sourceFile))
            {
                File.Copy(sourceFile, config);
                File.Delete(sourceFile);
            }
        }
    }
}
