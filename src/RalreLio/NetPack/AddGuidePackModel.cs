/*
 * Request body for reporting guide completions: a list of entries, each with a guide type and a
 * count. AddGuide sends one entry with count 1.
 */
using System.Collections.Generic;

namespace RalreLio.NetPack
{
    /// <summary>
    /// 上报新手引导返回的模型
    /// </summary>
    public class AddGuidePackModel
    {
        public List<Model> data { get; set; } = new List<Model>();

        public class Model
        {
            public int type_id { get; set; }

            /// <summary>
            /// 引导次数，传1
            /// </summary>
            public int guide_times { get; set; }
        }

    }
}
