using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.YearEndSummaryApp.Scripts;
using RalreLio.NetPack;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test plumbing: the guide server stand-in on a free port, a fresh player for each test, frame
/// stepping and a capture of the Debug log.
/// </summary>
static class Host
{
    public static readonly int ServerPort = FreePort();
    static readonly string DataPath = Path.Combine(Path.GetTempPath(), "year-end-tests-" + Guid.NewGuid().ToString("N"));

    static Host()
    {
        GuideServer.Start(ServerPort);
    }

    public static Context.Bundle Bundle
    {
        get { return Context.ApplicationContext.Instance.GetBundle(); }
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// A Windows player whose server.config names the port (none when null), with nobody signed
    /// in and no objects but those kept across scenes.
    /// </summary>
    public static void Reset(int? port)
    {
        Application.platform = RuntimePlatform.WindowsPlayer;
        Application.isEditor = false;
        Application.dataPath = DataPath;
        var config = Path.Combine(Application.streamingAssetsPath, "YearEndSummaryApp/Personage/server.config");
        Directory.CreateDirectory(Path.GetDirectoryName(config));
        File.Delete(config);
        if (port != null)
        {
            File.WriteAllText(config, "{\"HttpServer\": \"http://localhost\", \"HttpPort\": " + port + "}");
        }
        foreach (var field in typeof(GuideNetHandle).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(string))
            {
                field.SetValue(null, string.Empty);
            }
        }
        foreach (var key in new[] { "UserInfo.UserId", "UserInfo.IsOrg", "UserInfo.NickName", "InitMeeting" })
        {
            Bundle.PutValue(key, null);
        }
        UserInfoModel.Set(null);
        AppGlobal._loginPlugin = null;
        SceneManager.LoadScene("Empty");
        Run();
    }

    /// <summary>
    /// Steps frames while a coroutine runs, at most the given number.
    /// </summary>
    public static void Run(int frames = 2000)
    {
        for (var i = 0; i < frames && PlayerLoop.Step(); i++)
        {
            Thread.Sleep(5);
        }
    }

    public static string Log(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// A sign-in key as the README makes one.
    /// </summary>
    public static string Key(string accessToken)
    {
        var line = $"Authorization: MAC id=\"{accessToken}\",nonce=\"0:0\",mac=\"x\",request_uri=\"/\",host=\"gateway.example\"";
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(line));
    }
}
