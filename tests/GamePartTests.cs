/*
 * Tests switch GameProcessor parts by key and check the active scene, the log and the shared state
 * after each switch. Change follows every switch with Run, because a scene load that a part asks
 * for only happens in a later player-loop step. Every test begins with Reset, and most then call
 * Player.RunInitializers, so each test starts from the login page that app start opens.
 */
using Assets.YearEndSummaryApp.Scripts;
using GameProcess;
using Summary.GameLogic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;

public class GamePartTests
{
    static void Change(string key)
    {
        GameProcessor.Instance.PartsMgr.ChangeGamePart(key);
        Run();
    }

    /// <summary>
    /// Only a Single-mode load changes the active scene, so additive loads leave this value
    /// unchanged.
    /// </summary>
    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    [Fact]
    public void AppStartRegistersTheNinePartsAndOpensTheLoginPage()
    {
        Reset(ServerPort);
        Player.RunInitializers();
        Assert.NotNull(AppGlobal._loginPlugin);
        Assert.NotNull(GameObject.Find("UIRoot(Clone)"));
        var keys = new[] { "GamePart_PublicStage", "GamePart_YearData", "GamePart_PersonalSpace", "GamePart_Meeting", "GamePart_KTVSpace", "GamePart_LoginScene", "GamePart_VitualExhibitionHall", "GamePart_Minecraft" };
        // Each switch must log no error and must leave a different scene active than before.
        // Because of this, two keys in a row that led to the same scene would fail, and the order
        // of the array matters.
        foreach (var key in keys)
        {
            var before = Scene;
            Assert.DoesNotContain("[Error]", Log(() => Change(key)));
            Assert.NotEqual(before, Scene);
        }
    }

    [Fact]
    public void LoginPartEnteredAgainClosesThePageAndLoadsTheSplashScene()
    {
        Reset(ServerPort);
        Player.RunInitializers();
        Change("GamePart_Login");
        Assert.Null(AppGlobal._loginPlugin);
        Assert.Null(GameObject.Find("UIRoot(Clone)"));
        Assert.Equal(Player.FirstScene, Scene);

        Change("GamePart_Login");
        Assert.NotNull(AppGlobal._loginPlugin);
        // Application.platform is static and shared, so the test sets it back to WindowsPlayer
        // before going on.
        Application.platform = RuntimePlatform.Android;
        Change("GamePart_Login");
        Assert.Null(AppGlobal._loginPlugin);
        // On Android the splash scene is expected to carry the _VR suffix.
        Assert.Equal(Player.FirstScene + "_VR", Scene);

        Application.platform = RuntimePlatform.WindowsPlayer;
        Bundle.PutValue("InitMeeting", "1");
        Change("GamePart_Login");
        Assert.Equal(Player.FirstScene, Scene);
    }

    [Fact]
    public void ChangingPartQuitsTheOldOneBeforeTheNewOneEnters()
    {
        Reset(ServerPort);
        Player.RunInitializers();
        Change("GamePart_PublicStage");
        var stage = PublicStageLogic.Current;
        // An unknown key logs an error but leaves the running stage and the current scene as they
        // were.
        Assert.Contains("[Error]", Log(() => Change("GamePart_Unknown")));
        Assert.True(stage.IsRunning);
        Assert.Equal("Summary/Scenes/PublicStage", Scene);

        var log = Log(() => Change("GamePart_KTVSpace"));
        Assert.False(stage.IsRunning);
        // The old part's stop message must appear in the log before the message for loading the
        // new part's scene.
        Assert.True(log.IndexOf("PublicStageLogic Stop") < log.IndexOf("加载场景KTVSpace"));
        Assert.Equal("KTVSpace/Scenes/KTVSpace", Scene);
    }

    [Fact]
    public void YearReportPartLoadsTheReportAndLeavesToPersonalSpace()
    {
        Reset(ServerPort);
        Player.RunInitializers();
        // Starting from quality level 0 with LOW graphics, the report part is expected to pass
        // QualityLevel.Lowest to LoadReport and to switch to level 1 with HDR on.
        QualitySettings.SetQualityLevel(0);
        GraphicSetting.Level = GraphicLevel.LOW;
        Bundle.PutValue("UserInfo.UserId", "100001");
        var heard = "";
        MessageHelper.AddListener("TaskFinishMsg_YearReport", () => heard += "task;");
        MessageHelper.AddListener("GUIDE_DO_YEARDAT_COMPLETED", () => heard += "guide;");

        Change("GamePart_YearData");
        // The asset is captured while level 1 is active, so the later check that HDR is off looks
        // at this same object after the exit.
        var pipe = (UniversalRenderPipelineAsset)GraphicsSettings.renderPipelineAsset;
        Assert.Equal("task;", heard);
        Assert.Equal("100001", LoadReport.Instance.Params.UserId);
        Assert.Equal(QualityLevel.Lowest, LoadReport.Instance.Params.QualityLevel);
        Assert.Equal("YearEndSummaryApp/Scenes/PersonageLogin", Scene);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(pipe.supportsHDR);

        GameProcessor.ExitYearReport();
        Run();
        Assert.Equal("PersonalSpace/Scenes/PersonalSpace", Scene);
        Assert.False(pipe.supportsHDR);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // The guide message is expected only on exit, after the task message that was heard on
        // entry.
        Assert.Equal("task;guide;", heard);
    }

    [Fact]
    public void QuitAppClearsWhatTheAppHolds()
    {
        Reset(ServerPort);
        new GameObject("RoleGo");
        new GameObject("[DOTween]");
        // The runner is taken before QuitApp. Afterwards it must compare equal to null, meaning it
        // was destroyed, while a live object named CoroutineInstance must still be found.
        var runner = BS_GameCommon.CoroutineMgrUtil.Instance;
        AppGlobal._loginPlugin = new LoginPlugin.LoginPlugin();
        AppGlobal._loginPlugin.Initialize(null);
        UserInfoModel.Set(new UserInfoModel());
        // Current is set by hand so that the test can check QuitApp both stops this stage and
        // clears the reference.
        var stage = PublicStageLogic.Current = new PublicStageLogic();

        AppGlobal.QuitApp();
        Assert.All(new[] { "RoleGo", "[DOTween]", "UIRoot(Clone)" }, name => Assert.Null(GameObject.Find(name)));
        Assert.True(runner == null);
        Assert.NotNull(GameObject.Find("CoroutineInstance"));
        Assert.Null(AppGlobal._loginPlugin);
        Assert.Null(UserInfoModel.Get());
        Assert.False(stage.IsRunning);
        Assert.Null(PublicStageLogic.Current);
    }
}
