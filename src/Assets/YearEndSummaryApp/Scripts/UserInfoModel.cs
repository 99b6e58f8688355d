/*
 * Holds one process-wide user record in a static field: Set replaces it and Get returns it. Get
 * returns null until the first Set, so the login coroutine polls Get to learn when login data
 * exists.
 */
#region

using System;

#endregion

namespace Assets.YearEndSummaryApp.Scripts
{
    internal class UserInfoModel
    {
        private static UserInfoModel _model;
        public string AccessToken;
        public string MacKey;
        public string UserName;
        public string UserId;
        public DateTime ServerTime;
        public string RefreshToken;
        public string OrgName;
        public string DepartmentName;
        public string JoinDate;
        public int Sex;

        public static UserInfoModel Get()
        {
            return _model;
        }

        public static void Set(UserInfoModel model)
        {
            _model = model;
        }
    }
}
