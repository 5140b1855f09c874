// Stand-in for Unity's Screen and QualitySettings: a fixed stand-in monitor that prints the modes it is set to, no display here; only exclusive full screen changes its resolution.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        private static readonly Resolution desktop = new Resolution { width = 1920, height = 1080 };
        internal static Resolution window;

        static Screen()
        {
            Restore();
            Host.Resetting += Restore;
        }

        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1024, height = 768 },
                    new Resolution { width = 1280, height = 720 },
                    new Resolution { width = 1366, height = 768 },
                    new Resolution { width = 1600, height = 900 },
                    new Resolution { width = 1680, height = 1050 },
                    new Resolution { width = 1920, height = 1080 }
                };
            }
        }

        public static Resolution currentResolution
        {
            get { return fullScreenMode == FullScreenMode.ExclusiveFullScreen ? window : desktop; }
        }

        public static FullScreenMode fullScreenMode { get; set; }

        /// <summary>
        /// Unity switches resolution at the end of the frame, but this stub applies the change at
        /// once and also prints the mode to the console.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            window = new Resolution { width = width, height = height };
            fullScreenMode = fullscreenMode;
            Console.WriteLine("Screen set to " + width + "x" + height + " " + fullscreenMode);
        }

        private static void Restore()
        {
            window = desktop;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }
    }

    public static class QualitySettings
    {
        private static int count = 1;

        static QualitySettings()
        {
            Host.Resetting += () => count = 1;
        }

        public static int vSyncCount
        {
            get { return count; }
            set
            {
                count = value;
                Console.WriteLine("VSync count set to " + value);
            }
        }
    }
}
