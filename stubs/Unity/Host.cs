// Stand-in for the player and the operating system around the game engine: runs frames, gives or
// takes the window focus, sizes the window, reports keys, mouse and wheel, and picks the data folder.
// It sits outside the engine's own types.
using System;
using System.Threading;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        private static volatile bool quitRequested;

        public static void RunFrame()
        {
            Engine.RunFrame();
        }

        /// <summary>
        /// Runs frames at Application.targetFrameRate (60 when unset) until Ctrl+C, then destroys
        /// every object so that OnDestroy runs, and writes the preferences as the player does at
        /// quit.
        /// </summary>
        public static void Run()
        {
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                quitRequested = true;
            };
            SetFocus(true);
            while (!quitRequested)
            {
                var started = Engine.Clock.Elapsed.TotalSeconds;
                Engine.RunFrame();
                var frameTime = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                var rest = frameTime - (Engine.Clock.Elapsed.TotalSeconds - started);
                if (rest > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
                }
            }
            Engine.DestroyAll();
            PlayerPrefs.Save();
        }

        public static void SetFocus(bool focused)
        {
            Engine.SendToAll("OnApplicationFocus", focused);
        }

        public static void SetWindowSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void PressKey(KeyCode key)
        {
            Input.Pending.Add((key, true));
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.Pending.Add((key, false));
        }

        public static void MoveMouse(Vector2 position)
        {
            Input.mousePosition = position;
        }

        public static void Scroll(float delta)
        {
            Input.PendingScroll += delta;
        }

        public static void SetDataFolder(string path)
        {
            Application.persistentDataPath = path;
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Destroys every object, as at quit, and forgets input, so that another scene starts clean.
        /// </summary>
        public static void Clear()
        {
            Engine.DestroyAll();
            Input.Reset();
            PlayerPrefs.Reload();
            quitRequested = false;
        }
    }
}
