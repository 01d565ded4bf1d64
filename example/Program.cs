// Does Unity's part for the game: registers the scenes, loads the boot scene and runs frames,
// reading commands from standard input, one a line.
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Each input line is one command word followed by its argument. press, hold, release,
        /// axis, key and frames all expect that argument.
        /// </summary>
        public static void Main()
        {
            // Saved data goes to a "vrsystem-example" folder in the temp directory. The folder is
            // created before any scene loads.
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "vrsystem-example");
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            Scenes.Register();
            // Index 0 is SystemLoader, the first scene that Register adds.
            Host.LoadScene(0);
            string line;
            // The loop ends at the end of input, when ReadLine returns null, or at "quit".
            while ((line = Console.ReadLine()) != null)
            {
                // Empty entries are dropped, so repeated spaces are harmless and blank lines are
                // skipped.
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                switch (w[0])
                {
                    // A button is held for exactly one frame, which is long enough for
                    // GetButtonDown to see it once.
                    case "press": CrossPlatformInputManager.SetButtonDown(w[1]); Host.Frame(); CrossPlatformInputManager.SetButtonUp(w[1]); break;
                    case "hold": CrossPlatformInputManager.SetButtonDown(w[1]); break;
                    case "release": CrossPlatformInputManager.SetButtonUp(w[1]); break;
                    // The value is parsed with the invariant culture, so "axis Horizontal 0.5"
                    // reads 0.5 whatever the locale.
                    case "axis": CrossPlatformInputManager.SetAxis(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                    // The key must be a KeyCode name, such as Escape. It is held for one frame,
                    // like press.
                    case "key": KeyCode k = Enum.Parse<KeyCode>(w[1]); Host.PressKey(k); Host.Frame(); Host.ReleaseKey(k); break;
                    case "frames": Host.Frames(int.Parse(w[1])); break;
                    case "screen": PrintScreen(); break;
                    case "quit": return;
                    default: Console.WriteLine("unknown command: " + line); break;
                }
            }
        }

        /// <summary>
        /// Prints the active scene's name, then every enabled, non-empty Text on an active object,
        /// then the GUI labels.
        /// </summary>
        static void PrintScreen()
        {
            Console.WriteLine("--- screen: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (Text t in Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>()).Where(t => t.enabled && t.text != ""))
                Console.WriteLine(t.name + ": " + t.text);
            foreach (string label in Host.GuiLabels) Console.WriteLine("label: " + label);
        }
    }
}
