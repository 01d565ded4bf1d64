// Stand-in for Standard Assets' CrossPlatformInputManager: virtual buttons and axes by name, set by
// on-screen controls (or a test host) and read by the game scripts.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private class VirtualButton
        {
            public bool held;
            public int pressFrame = int.MinValue;
        }

        private static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // A press made during frame N or between frames N and N+1 (Time.frameCount == N) is "down"
        // throughout frame N+1 and no longer. Pressing again while held is not a new press.
        public static void SetButtonDown(string name)
        {
            VirtualButton button = GetOrAdd(name);
            if (!button.held)
            {
                button.held = true;
                button.pressFrame = Time.frameCount;
            }
        }

        public static void SetButtonUp(string name)
        {
            GetOrAdd(name).held = false;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static bool GetButton(string name)
        {
            VirtualButton button;
            return buttons.TryGetValue(name, out button) && button.held;
        }

        public static bool GetButtonDown(string name)
        {
            VirtualButton button;
            return buttons.TryGetValue(name, out button) && Time.frameCount - 1 == button.pressFrame;
        }

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        // Forgets every button and axis.
        public static void Reset()
        {
            buttons.Clear();
            axes.Clear();
        }

        private static VirtualButton GetOrAdd(string name)
        {
            VirtualButton button;
            if (!buttons.TryGetValue(name, out button))
            {
                button = new VirtualButton();
                buttons[name] = button;
            }
            return button;
        }
    }
}
