// Stand-in for UnityEngine.Application, Screen, Resolution and FullScreenMode (Unity engine, not rebuilt).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The UNITY_PERSISTENT_DATA_PATH environment variable, else a folder under local application data; created.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    if (string.IsNullOrEmpty(local)) local = Path.GetTempPath();
                    path = Path.Combine(local, "HexCityStandIn");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version { get; } = "1.0.0";

        /// <summary>
        /// Always true here; Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only prints the link to standard output; Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }
    }

    /// <summary>
    /// Unity also has MaximizedWindow = 2.
    /// </summary>
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>A 1920x1080 screen, origin bottom left; SetResolution changes it.</summary>
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;

        public static int height { get; internal set; } = 1080;

        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 }
        };

        public static FullScreenMode fullScreenMode { get; private set; } = FullScreenMode.FullScreenWindow;

        /// <summary>
        /// The size changes at once; Unity applies a new resolution only after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }
}
