// Stand-in for the Unity engine: log, time, application, JSON, quality settings, render
// pipelines, UI and video types. Nothing is drawn or played.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[Warning] " + message);
        }

        /// <summary>
        /// Prints to standard output with an [Error] prefix; Unity records an error-type log entry
        /// instead.
        /// </summary>
        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }
    }

    public static class Time
    {
        static readonly Stopwatch Watch = Stopwatch.StartNew();

        /// <summary>
        /// Counts from the first use of Time in this process, not from player start as Unity does.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)Watch.Elapsed.TotalSeconds; }
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    /// <summary>
    /// The host and the tests set the paths and the platform that a player would have.
    /// </summary>
    public static class Application
    {
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static bool isEditor { get; set; }

        /// <summary>
        /// Settable here so tests can choose a platform; in Unity it is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }
    }

    public class AssetBundle : Object
    {
    }

    public class RenderTexture : Object
    {
    }

    /// <summary>
    /// Three quality levels, each with its own pipeline asset.
    /// </summary>
    public static class QualitySettings
    {
        static readonly Rendering.RenderPipelineAsset[] Pipelines =
        {
            new Rendering.Universal.UniversalRenderPipelineAsset(),
            new Rendering.Universal.UniversalRenderPipelineAsset(),
            new Rendering.Universal.UniversalRenderPipelineAsset()
        };
        static int _level;

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index)
        {
            _level = index;
        }

        public static Rendering.RenderPipelineAsset renderPipeline
        {
            get { return Pipelines[_level]; }
        }
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : Object
    {
    }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset { get; set; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public bool supportsHDR { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }

    public class RawImage : Component
    {
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }

    public class VideoPlayer : Component
    {
        /// <summary>
        /// No video is decoded here.
        /// </summary>
        public void Prepare()
        {
        }
    }
}
