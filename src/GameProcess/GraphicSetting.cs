using UnityEngine;
using UnityEngine.Rendering;

namespace GameProcess
{
    public enum GraphicLevel
    {
        LOW,
        NORMAL,
        HIGH
    }

    /// <summary>
    /// 画质设置
    /// </summary>
    public static class GraphicSetting
    {
        public static GraphicLevel Level;

        /// <summary>
        /// Puts the quality level and its pipeline back on what Level stands for.
        /// </summary>
        public static void RefreshCommon()
        {
            QualitySettings.SetQualityLevel((int)Level);
            GraphicsSettings.renderPipelineAsset = QualitySettings.renderPipeline;
        }
    }
}
