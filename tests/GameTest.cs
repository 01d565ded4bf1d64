/*
 * Returns the game to its first-run state around every test, with tests run one at a time so they
 * never share these statics at once. The first constructed test snapshots each writable static
 * field of the game's assembly. Each constructor then resets the host, writes those values back
 * and points the persistent data path at a new temporary folder. Dispose resets the host again and
 * deletes that folder with its contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, fresh game statics and an empty save folder, as a new run of the game would.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Shared by all tests, so the values are the ones held at the first construction.
    /// </summary>
    static List<(FieldInfo field, object value)> statics;
    readonly string saveDir = Path.Combine(Path.GetTempPath(), "vrsystem-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        statics ??= typeof(SystemDefines).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
        Host.Reset();
        foreach (var (field, value) in statics)
        {
            // A captured list is the same instance that earlier tests have filled, so it is
            // emptied in place; arrays are skipped because they cannot be cleared that way, and
            // engine objects go back to null.
            if (value is IList list && !(value is Array)) list.Clear();
            field.SetValue(null, value is UnityEngine.Object ? null : value);
        }
        Host.LogToConsole = false;
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = saveDir;
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(saveDir, true);
    }

    protected static void Press(string button) { UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetButtonDown(button); }
    protected static void Release(string button) { UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetButtonUp(button); }
    protected static void Click(string button, int frames = 1) { Press(button); Host.Frames(frames); Release(button); }
    protected static string[] Faults() { return Host.Log.Where(l => l.StartsWith("Exception:") || l.StartsWith("Error:")).ToArray(); }
    protected static GameObject Find(string name) { return Host.Objects.FirstOrDefault(g => g.name == name); }
}
