// Does the Unity player's part and nothing else: sets the player's platform and paths, loads the
// first scene and builds what it holds (scenes are not written), calls the game's
// [RuntimeInitializeOnLoadMethod] methods, then steps frames. When the login page waits for its
// person, it asks on the console for an account and a password.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.YearEndSummaryApp.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Player
{
    public const string FirstScene = "YearEndSummaryApp/Scenes/LoginAndSplashVideo";

    public static void Main()
    {
        Application.platform = RuntimePlatform.WindowsPlayer;
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == FirstScene)
            {
                BuildStartupScreen();
            }
        };
        SceneManager.LoadScene(FirstScene);
        PlayerLoop.Step();
        RunInitializers();

        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 60)
        {
            if (PlayerLoop.Step())
            {
                Thread.Sleep(10);
                continue;
            }
            var page = AppGlobal._loginPlugin;
            if (page == null || Context.ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.UserId") != null)
            {
                break;
            }
            Console.Write("account: ");
            var account = Console.ReadLine();
            Console.Write("password: ");
            var password = Console.ReadLine();
            if (password == null)
            {
                break;
            }
            page.Login(account, password);
        }
    }

    /// <summary>
    /// What the first scene holds; the screen's Awake runs once its object is active.
    /// </summary>
    public static LoginAndSplashVideo BuildStartupScreen()
    {
        var root = new GameObject("LoginAndSplashVideo");
        root.SetActive(false);
        var screen = root.AddComponent<LoginAndSplashVideo>();
        screen._videoPlayer = root.AddComponent<VideoPlayer>();
        var tips = new GameObject("txtTips");
        tips.SetActive(false);
        tips.transform.SetParent(root.transform);
        screen.txtTips = tips.AddComponent<Text>();
        screen.mainUi = new GameObject("mainUi");
        screen.mainUi.SetActive(false);
        screen.mainUi.transform.SetParent(root.transform);
        new GameObject("BtnReport").transform.SetParent(screen.mainUi.transform);
        root.SetActive(true);
        return screen;
    }

    /// <summary>
    /// Calls the game's [RuntimeInitializeOnLoadMethod] methods, as Unity does after the first scene has loaded.
    /// </summary>
    public static void RunInitializers()
    {
        var methods = typeof(LoginAndSplashVideo).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
        foreach (var method in methods)
        {
            method.Invoke(null, null);
        }
    }
}
