using System;
using GameProcess;

namespace Assets.YearEndSummaryApp.Scripts
{
    public class LoadReportParams
    {
        public string UserId;
        public Action OnExit;
        public Action OnFinishReport;
        public QualityLevel QualityLevel;
    }

    /// <summary>
    /// 加载年报: keeps the params for the report to read and loads its scene.
    /// </summary>
    public class LoadReport
    {
        public static LoadReport Instance { get; } = new LoadReport();

        public LoadReportParams Params { get; private set; }

        public void Load(LoadReportParams param)
        {
            Params = param;
            GameProcessor.ExitYearReport = param.OnExit;
            LoginAndSplashVideo.LoadReport();
        }
    }
}
