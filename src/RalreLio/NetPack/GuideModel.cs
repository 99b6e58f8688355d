using System;

namespace RalreLio.NetPack
{
    /// <summary>
    /// 请求新手引导返回的模型
    /// </summary>
    [Serializable]
    public class GuideModel
    {
        /// <summary>
        /// Fields are public fields, not properties, so JsonUtility can read them.
        /// </summary>
        public int id;
        public int type_id;
        /// <summary>
        /// 引导次数
        /// </summary>
        public int guide_times;

    }
}
