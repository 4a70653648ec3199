// Stand-in for the Unity engine: keyboard input that the host presses, the screen size, and PlayerPrefs
// kept in a small file so that they last from one run to the next.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Space, Escape, A, D, E, S, W, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? held.Add(key) : held.Remove(key))
            {
                (pressed ? down : up).Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs are kept in this text file in the working directory, unlike Unity, which keeps
        /// them in a platform store such as the Windows registry.
        /// </summary>
        private const string path = "PlayerPrefs.txt";

        public static bool HasKey(string key) => Read().Any(line => line.StartsWith(key + "="));

        public static void SetInt(string key, int value)
        {
            File.WriteAllLines(path, Read().Where(line => !line.StartsWith(key + "=")).Append(key + "=" + value));
        }

        public static void DeleteAll()
        {
            File.Delete(path);
        }

        private static string[] Read() => File.Exists(path) ? File.ReadAllLines(path) : new string[0];
    }
}
