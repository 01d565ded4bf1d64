// The scenes that Unity would load from disk, built in code: the boot (0), the main menu (1) and one small level (2).
using System;
using System.Linq;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// The order of the calls gives the scenes their indices: 0, 1 and 2.
        /// </summary>
        public static void Register()
        {
            Host.AddScene("SystemLoader", Boot);
            Host.AddScene("MainMenu", Menu);
            Host.AddScene("Level", Level.Build);
        }

        public static GameObject Node(string name, Transform parent, params Type[] components)
        {
            // A RectTransform goes to the constructor. Every other component is added only after
            // the node has been parented.
            var g = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
            // Passing false keeps the node's local values, so positions set later are relative to
            // the parent.
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (Type t in components) if (t != typeof(RectTransform)) g.AddComponent(t);
            return g;
        }

        public static GameObject Node(string name, Transform parent, Vector3 at, params Type[] components)
        {
            GameObject g = Node(name, parent, components);
            // The position is local, so it is an offset from the parent when there is one.
            g.transform.localPosition = at;
            return g;
        }

        public static GameObject UI(string name, Transform parent, params Type[] components)
        {
            // Prepends a RectTransform, so every UI node gets one ahead of its other components.
            return Node(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
        }

        public static void Boot()
        {
            Transform loader = UI("SystemLoader", null, typeof(Canvas), typeof(SystemLoader)).transform;
            foreach (string n in new[] { "TapToStartBackGround", "CompanyBackGround", "LoadingBackGround" })
                UI(n, loader, typeof(Image), typeof(GuiImage));
            // The tap text is nested under its own background, which is found by name.
            UI("TapToStartText", loader.Find("TapToStartBackGround"), typeof(Text), typeof(GuiScore));
            UI("VersionText", loader, typeof(Text), typeof(GuiScore));
        }

        public static void Menu()
        {
            Transform menu = UI("MainMenu", null, typeof(Canvas), typeof(MainMenuHandler)).transform;
            foreach (string n in new[] { "StartOption", "ContinueOption", "RestartOption" })
                UI(n, menu, typeof(Text)).GetComponent<Text>().text = n.Replace("Option", "");
            // The target name matches the scene that Register adds as "Level".
            Node("SceneChanger", null).AddComponent<SceneChangerButtonHandler>().sceneName = "Level";
            Transition();
        }

        // The persistent fade overlay; it keeps itself across loads and drops later copies.
        public static void Transition()
        {
            Transform canvas = UI("TransitionCanvas", null, typeof(Canvas), typeof(TransitionCanvas)).transform;
            UI("TransitionBackGround", canvas, typeof(Image), typeof(GuiImage));
        }
    }
}
