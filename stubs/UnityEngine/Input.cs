// Stand-in for Unity's legacy Input: keys, buttons and axes read a state the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<string> previousButtons = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static Input()
        {
            Host.FrameEnded += () =>
            {
                previousKeys.Clear();
                previousKeys.UnionWith(keys);
                previousButtons.Clear();
                previousButtons.UnionWith(buttons);
            };
            Host.Resetting += () =>
            {
                keys.Clear();
                previousKeys.Clear();
                buttons.Clear();
                previousButtons.Clear();
                axes.Clear();
            };
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        public static void SetButton(string buttonName, bool down)
        {
            if (down)
            {
                buttons.Add(buttonName);
            }
            else
            {
                buttons.Remove(buttonName);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !previousKeys.Contains(key);
        }

        public static bool GetButton(string buttonName)
        {
            return buttons.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.Contains(buttonName) && !previousButtons.Contains(buttonName);
        }

        /// <summary>
        /// Returns the stored value without smoothing, and 0 for a name never set; Unity smooths
        /// keyboard-driven axes and throws for an axis missing from its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out var value) ? value : 0f;
        }
    }
}
