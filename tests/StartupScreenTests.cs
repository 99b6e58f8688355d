/*
 * Tests build the startup screen with Player.BuildStartupScreen under different platforms and
 * server configs. They cover sign-in through the login page, waiting for a stored profile on
 * mobile, and the tips shown on startup errors. ReportButtonShown reads whether the BtnReport
 * child under mainUi is active.
 */
using System;
using Assets.YearEndSummaryApp.Scripts;
using UnityEngine;
using Xunit;
using static Host;

public class StartupScreenTests
{
    static bool ReportButtonShown(LoginAndSplashVideo screen)
    {
        return screen.mainUi.transform.Find("BtnReport").gameObject.activeSelf;
    }

    [Fact]
    public void LoginPageSignInReachesTheGuideServerAndShowsTheMainUi()
    {
        Reset(ServerPort);
        // An editor reporting Android still gets a login page. A plain Windows player, which is
        // what Reset sets up, gets one as well.
        Application.isEditor = true;
        Application.platform = RuntimePlatform.Android;
        Player.BuildStartupScreen();
        Assert.NotNull(AppGlobal._loginPlugin);

        Reset(ServerPort);
        var screen = Player.BuildStartupScreen();
        var page = AppGlobal._loginPlugin;
        // This is cleared so that the later NotNull check proves sign-in set it.
        Summary.GameLogic.PublicParameter.OpenUrlAction = null;
        // A wrong password returns false and leaves nothing in the bundle.
        Assert.False(page.Login("zhangsan", "wrong"));
        Assert.Null(Bundle.GetValue<string>("UserInfo.UserId"));
        var log = Log(() =>
        {
            page.Login("zhangsan", "zs-2021");
            Run();
        });
        Assert.Equal("100001", UserInfoModel.Get().UserId);
        Assert.Equal("100001", Bundle.GetValue<string>("UserInfo.UserId"));
        Assert.Equal("张三", Bundle.GetValue<string>("UserInfo.NickName"));
        // The guide server's user answer carries the access token as its id. It appears in the log
        // here, so sign-in went on to reach the guide server.
        Assert.Contains("{\"id\":\"7FC28ADFD22A1835\"", log);
        Assert.True(screen.mainUi.activeSelf);
        // The first user's report button stays hidden. The second user's, after a fresh Reset, is
        // shown.
        Assert.False(ReportButtonShown(screen));
        Assert.NotNull(Summary.GameLogic.PublicParameter.OpenUrlAction);

        Reset(ServerPort);
        screen = Player.BuildStartupScreen();
        AppGlobal._loginPlugin.Login("lisi", "ls-2021");
        Run();
        Assert.True(ReportButtonShown(screen));
    }

    [Fact]
    public void MobileWaitsUntilAProfileIsStored()
    {
        // On Android with no stored profile, no login page is made and mainUi stays hidden for 20
        // frames. Storing a profile lets startup continue.
        Reset(ServerPort);
        Application.platform = RuntimePlatform.Android;
        var screen = Player.BuildStartupScreen();
        Run(20);
        Assert.Null(AppGlobal._loginPlugin);
        Assert.False(screen.mainUi.activeSelf);

        UserInfoModel.Set(new UserInfoModel { UserId = "100002", AccessToken = "C81A2C568FA9C95C", MacKey = "Tq7wE2nVb8", ServerTime = DateTime.Now });
        Run();
        Assert.Equal("100002", Bundle.GetValue<string>("UserInfo.UserId"));
        Assert.True(screen.mainUi.activeSelf);
    }

    [Fact]
    public void StartupErrorsShowATipAndStillInitTheReport()
    {
        // A null port means server.config is absent. A free port means the config names a port
        // nobody listens on. Either way the tip starts with the matching text, and mainUi is still
        // shown.
        foreach (var (port, tip) in new[] { ((int?)null, "读取游戏服务器配置失败"), (FreePort(), "游戏服务器连接失败") })
        {
            Reset(port);
            Application.platform = RuntimePlatform.Android;
            UserInfoModel.Set(new UserInfoModel { UserId = "100001", AccessToken = "7FC28ADFD22A1835", MacKey = "k9Qz2LmPx4" });
            var screen = Player.BuildStartupScreen();
            Run();
            Assert.True(screen.txtTips.gameObject.activeSelf);
            Assert.StartsWith(tip, screen.txtTips.text);
            Assert.True(screen.mainUi.activeSelf);
        }
    }
}
