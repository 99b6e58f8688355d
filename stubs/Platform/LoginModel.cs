// Stand-in for the platform's sign-in service (UC): its users are in accounts.json beside the
// program, and it answers on the next frame, as a reply from the service would come.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;

namespace LearningSpace_loginModel
{
    public enum UCVersion
    {
        UC2015,
    }

    public static class JsonDataExtensions
    {
        extension(JsonData data)
        {
            /// <summary>
            /// The value as a string, or null.
            /// </summary>
            public string AsString
            {
                get { return data == null || data.GetJsonType() == JsonType.None ? null : data.ToString(); }
            }
        }
    }

    public class LoginModel
    {
        static JsonData _accounts;
        static Replier _replier;

        public static LoginModel Instance { get; } = new LoginModel();

        public static string DecodeBase64(string source)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(source));
        }

        /// <summary>
        /// The user whose field holds the value, or null.
        /// </summary>
        internal static JsonData Find(string field, string value)
        {
            _accounts = _accounts ?? JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "accounts.json")));
            for (var i = 0; i < _accounts.Count; i++)
            {
                if (_accounts[i][field].ToString() == value)
                {
                    return _accounts[i];
                }
            }
            return null;
        }

        public void Init(Action done, UCVersion version)
        {
            done();
        }

        /// <summary>
        /// ucKey is a decoded MAC Authorization line; its id names the user by access token.
        /// </summary>
        public void LoginByUcKey(string ucKey, Action<JsonData> ok, Action<JsonData> fail)
        {
            var user = Find("access_token", Regex.Match(ucKey, "\\bid=\"([^\"]*)\"").Groups[1].Value);
            if (user == null)
            {
                Answer(() => fail(Error("UC/AUTH_INVALID_TOKEN", "no user has the access token of this key")));
                return;
            }
            var data = new JsonData();
            foreach (var key in new[] { "access_token", "mac_key", "user_name", "user_id", "refresh_token", "org_name", "account_type" })
            {
                data[key] = user[key];
            }
            data["server_time"] = DateTime.Now.ToString("s");
            Answer(() => ok(data));
        }

        public void GetExtentData(string userId, Action<JsonData> ok, Action<JsonData> fail)
        {
            var user = Find("user_id", userId);
            if (user == null)
            {
                Answer(() => fail(Error("UC/USER_NOT_FOUND", "no user " + userId)));
                return;
            }
            var data = new JsonData();
            data["real_name"] = user["real_name"];
            data["gender"] = user["gender"];
            data["ext_info"] = new JsonData();
            data["ext_info"]["joindate"] = user["joindate"];
            Answer(() => ok(data));
        }

        static JsonData Error(string code, string message)
        {
            var error = new JsonData();
            error["code"] = code;
            error["message"] = message;
            return error;
        }

        static void Answer(Action reply)
        {
            if (_replier == null)
            {
                var go = new GameObject("LoginModel");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _replier = go.AddComponent<Replier>();
            }
            _replier.StartCoroutine(Reply(reply));
        }

        static IEnumerator Reply(Action reply)
        {
            yield return null;
            reply();
        }

        class Replier : MonoBehaviour
        {
        }
    }
}
