/*
 * HTTP client for the guide service. Init reads server.config from StreamingAssets and builds
 * three endpoint URLs; until it has, GetUser, GetAll and AddGuide report failure with an empty
 * body. Each request is signed through GetHeader, which shifts the local clock by the offset
 * LoginByUcKey stored in time. Get or Post then sends it and reports success only for a clean 200
 * response. The header dictionary is one static instance that is rewritten on every call.
 */
using Assets.YearEndSummaryApp.Scripts;
using LitJson;
using RalreLio.NetPack;
using NetCore.Http;
using NetCore.Http.Network;
using NetCore.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace RalreLio.NetPack
{
    /// <summary>
    /// 年报数据上报网络请求
    /// </summary>
    public class GuideNetHandle
    {
        /// <summary>
        /// Base address ending in "/", built by Init; InitSucceed reads it.
        /// </summary>
        private static string _address = string.Empty;
        /// <summary>
        /// 请求引导获取所有接口
        /// </summary>
        private static string _urlGetAll = string.Empty;
        /// <summary>
        /// 提交新手引导
        /// </summary>
        private static string _urlAddGuide = string.Empty;
        /// <summary>
        /// 获取新用户
        /// </summary>
        private static string _urlGetUser = string.Empty;
        /// <summary>
        /// Written by AppGlobal.LoginByUcKey as the server clock minus the local clock, and read by
        /// GetHeader.
        /// </summary>
        public static long time;//服务器时间和本地时间差值
        /// <summary>
        /// One shared dictionary. GetHeader overwrites the Authorization entry on each call and
        /// returns this same instance, so a header an earlier caller holds shows the latest
        /// signature. tenant_id stays fixed.
        /// </summary>
        private static readonly Dictionary<string, string> Header = new Dictionary<string, string>()
        {
            { "Authorization", ""},
            { "tenant_id", "ND_IM_ANNUAL_REPORT" }//年报的
        };

        /// <summary>
        /// 获取请求头
        /// </summary>
        private static Dictionary<string, string> GetHeader(string url, HttpMethod method)
        {
            try
            {
                // Estimates server time from the local clock: with time = 5 and a local value of
                // 1000, the token is stamped 1005.
                long timestamp = PackTools.ConvertDateTimeToInt(System.DateTime.Now) + time;
                NdToken.SetToken(UserInfoModel.Get().AccessToken, timestamp, UserInfoModel.Get().MacKey);
                string auth = NdToken.GetAuth(new Uri(url), method);
                if (string.IsNullOrEmpty(auth) || auth.Length == 0)
                {
                    // Empty auth or any exception yields null, and the callers still send the
                    // request, only without headers.
                    return null;
                }
                Header["Authorization"] = auth;
                return Header;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return null;
        }

        private static IEnumerator Get(Dictionary<string, string> header, string url, Action<bool, string> callback = null)
        {
            Debug.Log($"请求：{url}");
            using UnityWebRequest request = UnityWebRequest.Get(url);
            // UnityWebRequest.timeout counts seconds, so the request is abandoned after 30
            // seconds.
            request.timeout = 30; //设置超时ms
            if (header != null)
            {
                foreach (KeyValuePair<string, string> headerItem in header)
                {
                    request.SetRequestHeader(headerItem.Key, headerItem.Value);
                }
            }
            yield return request.SendWebRequest();

            Debug.Log($"收到请求：{url},{request.downloadHandler.text},{request.isHttpError},{request.isNetworkError},{request.responseCode}");

            // Success needs no HTTP or network error and a status of exactly 200; any other code,
            // such as 201 or 204, is reported as failure along with the body text.
            if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
            {
                callback?.Invoke(false, request.downloadHandler.text);
            }
            else
            {
                callback?.Invoke(true, request.downloadHandler.text);
            }
        }

        private static UnityWebRequest CreatePost(Dictionary<string, string> header, string url, string data, bool isPatch = false)
        {
            byte[] body = null;
            // Blank data sends no body bytes.
            if (!string.IsNullOrWhiteSpace(data))
            {
                body = Encoding.UTF8.GetBytes(data);
            }

            // The callers here use the default, so every request is a POST; isPatch true switches
            // the verb to PATCH.
            UnityWebRequest request = new UnityWebRequest(url, isPatch ? "PATCH" : "POST")
            {
                uploadHandler = new UploadHandlerRaw(body)
                {
                    contentType = "application/json"
                },
                downloadHandler = new DownloadHandlerBuffer(),
                timeout = 30 //设置超时ms
            };

            if (header != null)
            {
                foreach (KeyValuePair<string, string> headerItem in header)
                {
                    request.SetRequestHeader(headerItem.Key, headerItem.Value);
                }
            }

            return request;
        }

        private static IEnumerator Post(Dictionary<string, string> header, string url, string data, Action<bool, string> callback = null)
        {
            Debug.Log($"请求：{url}");
            using UnityWebRequest request = CreatePost(header, url, data);
            yield return request.SendWebRequest();
            Debug.Log($"收到请求：{url}{request.downloadHandler.text}");

            if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
            {
                callback?.Invoke(false, request.downloadHandler.text);
            }
            else
            {
                callback?.Invoke(true, request.downloadHandler.text);
            }
        }

        public static IEnumerator Init()
        {
            string path = "YearEndSummaryApp/Personage/server.config";
            // Waits for the file read. The callback below sets the URLs during that wait, so they
            // are ready when Init's coroutine ends.
            yield return Assets.YearEndSummaryApp.Scripts.AppGlobal.GetConfigFile(path, config =>
             {
                 // Blank text, from a missing or empty file, leaves every URL empty, so
                 // InitSucceed stays false.
                 if (string.IsNullOrWhiteSpace(config))
                 {
                     Debug.LogError($"游戏服务器地址配置文件不存在，{path}");
                     return;
                 }

                 try
                 {
                     JsonData jd = JsonMapper.ToObject(config);
                     _address = $"{jd["HttpServer"]}:{jd["HttpPort"]}/";
                     _urlGetAll = _address + "v0.1/api/guide/guide/actions/get_all";
                     _urlAddGuide = _address + "v0.1/api/guide/guide/actions/add_guide";
                     _urlGetUser = _address + "v0.1/api/user/user/actions/get_user";
                 }
                 catch (Exception e)
                 {
                     // A parse failure is logged and leaves the fields as they were.
                     Debug.LogError(e.ToString());
                 }
             });
        }

        /// <summary>
        /// 配置已加载
        /// </summary>
        public static bool InitSucceed => !string.IsNullOrWhiteSpace(_address);

        public static IEnumerator GetUser(Action<bool, string> callback)
        {
            // Before Init has set the URL, the callback gets (false, empty) at once and no request
            // is sent.
            if (string.IsNullOrWhiteSpace(_urlGetUser))
            {
                callback?.Invoke(false, string.Empty);
                yield break;
            }

            var url = _urlGetUser;
            var header = GetHeader(url, HttpMethod.Get);
            yield return Get(header, url, callback);
        }

        public static IEnumerator GetAll(Action<bool, string> callback)
        {
            if (string.IsNullOrWhiteSpace(_urlGetAll))
            {
                callback?.Invoke(false, string.Empty);
                yield break;
            }

            var url = _urlGetAll;
            var header = GetHeader(url, HttpMethod.Get);
            yield return Get(header, url, callback);
        }

        /// <summary>
        /// 增加新手引导记录
        /// </summary>
        public static IEnumerator AddGuide(int typeId, Action<bool, string> callback)
        {
            if (string.IsNullOrWhiteSpace(_urlAddGuide))
            {
                callback?.Invoke(false, string.Empty);
                yield break;
            }

            AddGuidePackModel pm = new AddGuidePackModel();
            // One entry per call, with guide_times fixed at 1.
            pm.data.Add(new AddGuidePackModel.Model { type_id = typeId, guide_times = 1 });
            string body = JsonMapper.ToJson(pm);
            var url = _urlAddGuide;
            var header = GetHeader(url, HttpMethod.Post);
            yield return Post(header, url, body, callback);
        }
    }
}
