// Stand-in for the platform's login page: a UI root object while it is open, and one method for
// what the person at the page submits. It signs in against the sign-in stand-in's accounts.
using System;
using Context;
using LearningSpace_loginModel;
using UnityEngine;

namespace LoginPlugin
{
    public class LoginPlugin
    {
        GameObject _root;

        public event Action OnLoginSuccess;

        public void Initialize(object data)
        {
            _root = new GameObject("UIRoot(Clone)");
            Debug.Log("LoginPlugin: login page open");
        }

        public void Quit()
        {
            if (_root != null)
            {
                UnityEngine.Object.DestroyImmediate(_root);
            }
            Debug.Log("LoginPlugin: login page closed");
        }

        /// <summary>
        /// A known pair fills UserInfo.* in the bundle and raises OnLoginSuccess; a wrong one changes nothing.
        /// </summary>
        public bool Login(string account, string password)
        {
            var user = LoginModel.Find("account", account);
            if (user == null || user["password"].ToString() != password)
            {
                Debug.LogWarning("LoginPlugin: wrong account or password for " + account);
                return false;
            }
            var bundle = ApplicationContext.Instance.GetBundle();
            bundle.PutValue("UserInfo.AccessToken", user["access_token"].AsString);
            bundle.PutValue("UserInfo.MacKey", user["mac_key"].AsString);
            bundle.PutValue("UserInfo.UserName", user["user_name"].AsString);
            bundle.PutValue("UserInfo.UserId", user["user_id"].AsString);
            bundle.PutValue("UserInfo.ServerTime", DateTime.Now);
            bundle.PutValue("UserInfo.RefreshToken", user["refresh_token"].AsString);
            bundle.PutValue("UserInfo.OrgName", user["org_name"].AsString);
            bundle.PutValue("UserInfo.IsOrg", (bool)user["is_org"]);
            Debug.Log("LoginPlugin: signed in " + account);
            OnLoginSuccess?.Invoke();
            return true;
        }
    }
}
