/*
 * Tests drive AppGlobal's key sign-in, request signing and StreamingAssets reads through the Host
 * helpers. Each test resets the host against its server port, starts the work, calls Run, and then
 * checks the callbacks, the files and the shared singletons.
 */
using System;
using System.IO;
using System.Text;
using Assets.YearEndSummaryApp.Scripts;
using BS_GameCommon;
using RalreLio.NetPack;
using UnityEngine;
using VLAuthorization;
using Xunit;
using static Host;

public class AppGlobalTests
{
    [Fact]
    public void KeySignInFillsTheProfileOrCallsBackFalse()
    {
        Reset(ServerPort);
        // The sign-in is expected to place the StreamingAssets copy of CloudServer.ini here; the
        // test only makes its folder, so the text checked later can only come from the file
        // written on the next line.
        var config = Path.Combine(Application.dataPath, "Plugins/x86_64/CloudServer.ini");
        Directory.CreateDirectory(Path.GetDirectoryName(config));
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "CloudServer.ini"), "[Server]");
        // Starts as null, so a callback that never fires fails Assert.True just as a false result
        // does.
        bool? signedIn = null;
        AppGlobal.LoginByUcKey(Key("7F3A0C2E9B1D4E5F"), ok => signedIn = ok);
        Run();
        Assert.True(signedIn);
        Assert.Equal("[Server]", File.ReadAllText(config));
        var user = UserInfoModel.Get();
        Assert.Equal("100001", user.UserId);
        Assert.Equal("张三", user.UserName);
        Assert.Equal("person", user.DepartmentName);
        Assert.Equal("2016-03-01", user.JoinDate);
        Assert.Equal(1, user.Sex);
        Assert.InRange(GuideNetHandle.time, -2, 0);
        // GetAuthorization returns an empty string until Init is called, so a MAC line that
        // carries the key as its id shows that the sign-in set up Authorization.
        Assert.StartsWith("MAC id=\"7F3A0C2E9B1D4E5F\"", Authorization.Instance.GetAuthorization("Get", "/", "games.example"));

        // A second sign-in keeps the moved config; a blank gender leaves Sex at 0.
        signedIn = null;
        AppGlobal.LoginByUcKey(Key("5D2E91A4C07B3F68"), ok => signedIn = ok);
        Run();
        Assert.True(signedIn);
        Assert.Equal(0, UserInfoModel.Get().Sex);
        Assert.Equal("[Server]", File.ReadAllText(config));

        signedIn = null;
        // An unknown key must still call back, with false.
        AppGlobal.LoginByUcKey(Key("UNKNOWN"), ok => signedIn = ok);
        Run();
        Assert.False(signedIn);
    }

    [Fact]
    public void SignedKeysAndUrls()
    {
        // Equal server and local times give a zero offset, so the nonce carries the local clock.
        Authorization.Instance.Init("7F3A0C2E9B1D4E5F", "k9Qz2LmPx4", DateTime.Now, DateTime.Now);
        // GetUcKey gives Base64 text that decodes to a full Authorization header line, with
        // request_uri and host fields after the MAC.
        var line = Encoding.UTF8.GetString(Convert.FromBase64String(AppGlobal.GetUcKey("games.example")));
        Assert.Matches("^Authorization: MAC id=\"7F3A0C2E9B1D4E5F\",nonce=\"\\d+:\\w+\",mac=\"[^\"]+\",request_uri=\"/\",host=\"games.example\"$", line);
        // Because the URL already has a query, the key is expected to be added with an ampersand
        // rather than a question mark.
        Assert.Matches("^http://g/\\?a=1&uckey=[A-Za-z0-9+/=]+$", AppGlobal.GetGameUrl("http://g/?a=1"));
        Assert.Matches("^http://l/k=[A-Za-z0-9+/=]+$", AppGlobal.GetLettoryUrl("http://l/k="));
    }

    [Fact]
    public void ConfigFilesAndBundlesAreReadFromStreamingAssets()
    {
        Reset(ServerPort);
        string found = null, missing = null;
        var bundle = new AssetBundle();
        // All three coroutines are started before one Run, so they must finish in the same run of
        // the player loop.
        CoroutineMgrUtil.Instance.StartCoroutine(AppGlobal.GetConfigFile("YearEndSummaryApp/Personage/server.config", text => found = text));
        CoroutineMgrUtil.Instance.StartCoroutine(AppGlobal.GetConfigFile("missing.config", text => missing = text));
        CoroutineMgrUtil.Instance.StartCoroutine(AppGlobal.GetScene("missing.bundle", b => bundle = b));
        Run();
        Assert.Contains("\"HttpPort\": " + ServerPort, found);
        // A missing config file yields an empty string, not null.
        Assert.Equal("", missing);
        // The bundle starts out non-null, so this shows the callback ran and passed null; == is
        // used here because it follows the engine's null rule.
        Assert.True(bundle == null);
    }
}
