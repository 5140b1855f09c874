// Stand-in for Unity's Application: the host loop reads QuitRequested, the data folder is settable.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        static Application()
        {
            persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SquashBall");
            Host.Resetting += () => QuitRequested = false;
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string version
        {
            // Fixed here, whereas Unity returns the version set in the project's player settings.
            get { return "1.0"; }
        }

        public static string persistentDataPath { get; set; }

        public static bool QuitRequested { get; private set; }

        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening URL: " + url);
        }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(index);
        }
    }
}
