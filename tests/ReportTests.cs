/*
 * Tests of the guide record requests, of how JsonUtil encodes lists, and of the machine-test URL
 * callbacks and report-scene loading. Each test puts the player back to a known state with Reset
 * and advances coroutines with Run, so a request's callback fires only after Run has stepped
 * frames. Call turns a coroutine request into a plain return value by capturing the (ok, body)
 * pair its callback receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.YearEndSummaryApp.Scripts;
using BS_GameCommon;
using GameProcess;
using RalreLio.NetPack;
using Summary.GameLogic;
using UnityEngine.SceneManagement;
using VLAuthorization;
using Xunit;
using static Host;

public class ReportTests
{
    /// <summary>
    /// GetUser, GetAll and AddGuide with type 3 share one callback shape, so a single assertion can
    /// cover all three.
    /// </summary>
    static readonly Func<Action<bool, string>, IEnumerator>[] GuideCalls =
    {
        GuideNetHandle.GetUser, GuideNetHandle.GetAll, callback => GuideNetHandle.AddGuide(3, callback)
    };

    /// <summary>
    /// If the callback never fires, the result stays (false, null). That keeps "never answered"
    /// apart from a failure that reports an empty body.
    /// </summary>
    static (bool ok, string body) Call(Func<Action<bool, string>, IEnumerator> request)
    {
        (bool, string) answer = (false, null);
        CoroutineMgrUtil.Instance.StartCoroutine(request((ok, body) => answer = (ok, body)));
        Run();
        return answer;
    }

    /// <summary>
    /// GuideNetHandle.Init must run as a coroutine before the guide calls succeed. The first test
    /// only sees successful answers after calling this.
    /// </summary>
    static void InitGuide()
    {
        CoroutineMgrUtil.Instance.StartCoroutine(GuideNetHandle.Init());
        Run();
    }

    [Fact]
    public void GuideRecordsGoThroughTheGuideServer()
    {
        Reset(ServerPort);
        // Before Init and with nobody signed in, each call does answer, but with failure and an
        // empty body rather than null.
        Assert.All(GuideCalls, call => Assert.Equal((false, ""), Call(call)));
        UserInfoModel.Set(new UserInfoModel { AccessToken = "guide-caller", MacKey = "m" });
        InitGuide();
        Assert.True(GuideNetHandle.InitSucceed);
        // A user with no guide records is reported as new. After one AddGuide(3), GetAll returns a
        // single record with type_id 3 and guide_times 1, and GetUser then reports new_user false.
        Assert.Equal((true, "{\"id\":\"guide-caller\",\"new_user\":true}"), Call(GuideNetHandle.GetUser));
        Assert.True(Call(GuideCalls[2]).ok);
        var all = Call(GuideNetHandle.GetAll);
        Assert.True(all.ok);
        var record = Assert.Single(JsonUtil.FromJson<List<GuideModel>>(all.body));
        Assert.Equal(3, record.type_id);
        Assert.Equal(1, record.guide_times);
        Assert.Equal((true, "{\"id\":\"guide-caller\",\"new_user\":false}"), Call(GuideNetHandle.GetUser));

        // A fresh free port has no listener. Even after Init, every guide call therefore fails.
        Reset(FreePort());
        UserInfoModel.Set(new UserInfoModel { AccessToken = "guide-caller", MacKey = "m" });
        InitGuide();
        Assert.All(GuideCalls, call => Assert.False(Call(call).ok));
    }

    [Fact]
    public void JsonUtilListsTravelAsBareArrays()
    {
        var json = JsonUtil.ToJson(new List<GuideModel> { new GuideModel { id = 1, type_id = 3, guide_times = 2 } });
        Assert.Equal("[{\"id\":1,\"type_id\":3,\"guide_times\":2}]", json);
        Assert.Equal(2, JsonUtil.FromJson<List<GuideModel>>(json)[0].guide_times);
        Assert.Null(JsonUtil.FromJson<GuideModel>("null"));
    }

    [Fact]
    public void MachineTestCallbacksBuildUrlsAndLoadTheReportScene()
    {
        // Authorization is set up first so that the URL callbacks have a key to append.
        Authorization.Instance.Init("7F3A0C2E9B1D4E5F", "k9Qz2LmPx4", DateTime.Now, DateTime.Now);
        MachineTest.Init();
        Assert.Contains("退出年报", Log(() => GameProcessor.ExitYearReport()));
        // An http URL that already has a query gets "&uckey=" plus a value. An http lottery URL
        // gets a value straight after its trailing "k=".
        Assert.Matches("gameUrl :http://g/\\?a=1&uckey=\\S+", Log(() => PublicParameter.OpenUrlAction("http://g/?a=1")));
        Assert.Matches("gameUrl:http://l/k=\\S+", Log(() => PublicParameter.OpenLotterylAction("http://l/k=")));
        // A cmp URL is logged unchanged, with the line ending right after it.
        Assert.Contains("gameUrl:cmp://lottery" + Environment.NewLine, Log(() => PublicParameter.OpenLotterylAction("cmp://lottery")));
        // Any other scheme logs a warning but still has a value appended.
        var other = Log(() => PublicParameter.OpenLotterylAction("app://lottery?k="));
        Assert.Contains("url not http or cmp", other);
        Assert.Matches("gameUrl:app://lottery\\?k=\\S+", other);

        // Both entry points must end on the PersonageLogin scene, each checked from its own Reset.
        foreach (var load in new Action[] { MachineTest.RetunBackPersonal, LoginAndSplashVideo.LoadReport })
        {
            Reset(ServerPort);
            load();
            Run();
            Assert.Equal("YearEndSummaryApp/Scenes/PersonageLogin", SceneManager.GetActiveScene().name);
        }
    }
}
