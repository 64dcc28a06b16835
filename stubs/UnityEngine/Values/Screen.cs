// Stand-in for the UnityEngine engine (Screen, Resolution, QualitySettings, Cursor); not the engine's code.
// The screen is a settable size (1920x1080 by default); nothing is shown.
using System;

namespace UnityEngine
{
    public enum FullScreenMode { FullScreenWindow = 1, Windowed = 3 }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public Resolution(int width, int height, int refreshRate) { this.width = width; this.height = height; this.refreshRate = refreshRate; }

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        private static int s_Width = 1920;
        private static int s_Height = 1080;
        private static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

        // The display's own resolution and the modes it offers (tests may replace them).
        public static Resolution currentResolution = new Resolution(1920, 1080, 60);
        public static Resolution[] resolutions = new Resolution[]
        {
            new Resolution(1280, 720, 60),
            new Resolution(1366, 768, 60),
            new Resolution(1600, 900, 60),
            new Resolution(1920, 1080, 60)
        };

        /// <summary>
        /// Unity's Screen.width and Screen.height are read-only, but this stub lets them be set
        /// directly.
        /// </summary>
        public static int width { get { return s_Width; } set { s_Width = value; } }
        public static int height { get { return s_Height; } set { s_Height = value; } }

        public static bool fullScreen
        {
            get { return s_Mode != FullScreenMode.Windowed; }
            set { s_Mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        /// <summary>
        /// The new size and mode apply at once here, whereas Unity switches resolution only after
        /// the current frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
        public static int masterTextureLimit;
        public static int maxQueuedFrames = 2;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}
