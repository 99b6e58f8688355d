/*
 * Binds the app's outward actions (opening a game or lottery link, leaving the report, event
 * triggers) to handlers that log, build the signed link or load the personal login scene. Init
 * must run before the delegates point here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameProcess;
using System;
using Assets.YearEndSummaryApp.Scripts;

public static class MachineTest
{
    public static void Init()
    {
        Debug.Log(" MachineTest Init ");
        Summary.GameLogic.PublicParameter.OpenUrlAction = GoAppAction;
        Summary.GameLogic.PublicParameter.OpenLotterylAction = GoLotteryAction;
        GameProcessor.ExitYearReport = ExitYearReport;
        Summary.GameLogic.PublicParameter.EventTrriggerAction = EventTrriggerSend;
    }

    public static void EventTrriggerSend(string eventName)
    {
        Debug.Log("EventTrriggerSend Event Name[" + eventName + "] ");
    }

    public static void GoAppAction(string url)
    {
        Debug.LogWarning(" GoAppAction :" + url);
        // The signed link is built and logged but not opened.
        var gameUrl = AppGlobal.GetGameUrl(url, "games.example");
        Debug.LogWarning(" gameUrl :" + gameUrl);
    }

    public static void GoLotteryAction(string url)
    {
        Debug.LogWarning(" GoLotteryAction :" + url);
        string gameUrl = url;
        // A plain "http:" link gets the key appended. A link with neither "http:" nor "cmp:", such
        // as an "https:" one, is warned about and also gets the key. A "cmp:" link without "http:"
        // stays unchanged.
        if (url.Contains("http:"))
        {
            gameUrl = AppGlobal.GetLettoryUrl(url, "games.example");
        }
        else if (!url.Contains("cmp:"))
        {
            Debug.LogWarning("url not http or cmp");
            gameUrl = AppGlobal.GetLettoryUrl(url, "games.example");
        }
        Debug.LogWarning(" GoLotteryAction gameUrl:" + gameUrl);
    }

    public static void ExitYearReport()
    {
        Debug.Log("退出年报");
    }

    /// <summary>
    /// 返回到个人模式
    /// </summary>
    public static void RetunBackPersonal()
    {
        Debug.Log(" RetunBackPersonal ");
        SceneManager.LoadSceneAsync("YearEndSummaryApp/Scenes/PersonageLogin");
    }
}
