/*
 * Picture quality for the report; GetQualityLevel maps graphics levels here, unknown ones to None.
 */
namespace Assets.YearEndSummaryApp.Scripts
{
    /// <summary>
    /// 年报画质
    /// </summary>
    public enum QualityLevel
    {
        None,
        Lowest,
        Normal,
        Ultra
    }
}
