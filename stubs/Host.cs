// The host's part of the engine stand-in, used by play/ and tests/ only: scene registration,
// frames, the pointer, button clicks, the screen size and clearing the world.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static void RegisterScene(int buildIndex, Action build) => World.scenes[buildIndex] = build;

        /// <summary>
        /// Builds the scene at once, as the engine does when the program starts.
        /// </summary>
        public static void LoadScene(int buildIndex) => World.LoadNow(buildIndex);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                World.Frame();
        }

        public static void Wait(float seconds) => Step((int)Math.Round(seconds / Time.deltaTime));

        public static void Press(float x, float y)
        {
            Input.pointer = new Vector3(x, y, 0);
            Input.pressQueued = true;
            Input.held = true;
        }

        public static void Move(float x, float y) => Input.pointer = new Vector3(x, y, 0);

        public static void Release()
        {
            Input.releaseQueued = true;
            Input.held = false;
        }

        /// <summary>
        /// A press, then a release at the same point, a frame each.
        /// </summary>
        public static void Tap(float x, float y)
        {
            Press(x, y);
            Step();
            Release();
            Step();
        }

        /// <summary>
        /// Clicks the first active button of that name and runs a frame; false when there is none.
        /// </summary>
        public static bool Click(string name)
        {
            Button button = World.Active().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null)
                return false;
            button.Click();
            Step();
            return true;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false).
        /// </summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (GameObject go in World.Active())
                World.SendTo(go, "OnApplicationPause", paused);
        }

        public static IEnumerable<GameObject> ActiveObjects() => World.Active();

        /// <summary>
        /// Drops the whole world and the services' state and reads the saved preferences again, as
        /// a new start of the program would.
        /// </summary>
        public static void Clear()
        {
            World.Clear();
            Input.Clear();
            Physics2D.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
            Advertisement.result = ShowResult.Finished;
            Advertisement.shown.Clear();
            GameAnalyticsSDK.GameAnalytics.events.Clear();
            Social.progress.Clear();
            UnityPurchasing.approvePurchases = false;
            GUI.lastLabel = null;
            PlayerPrefs.Reload();
        }
    }
}
