// Stands in for the Unity engine (UnityEngine): the immediate-mode GUI. Each frame runs one OnGUI pass that
// records the labels and buttons drawn; the host clicks a button by its label through another pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static bool enabled = true;
        static string s_click;
        static bool s_clicked;
        static List<string> s_drawn = new List<string>();
        /// <summary>The labels and button texts of the last pass (buttons as "[text]", disabled ones marked).</summary>
        public static List<string> lastDrawn = new List<string>();

        public static bool Button(Rect position, string text)
        {
            s_drawn.Add("[" + text + "]" + (enabled ? "" : " (disabled)"));
            if (s_click != null && enabled && !s_clicked && text == s_click) { s_clicked = true; return true; }
            return false;
        }
        public static void Label(Rect position, string text) { s_drawn.Add(text); }

        internal static bool Pass(string click)
        {
            s_click = click; s_clicked = false; s_drawn = new List<string>(); enabled = true;
            try { Engine.RunOnGUI(); }
            finally { s_click = null; enabled = true; }
            lastDrawn = s_drawn;
            return s_clicked;
        }
    }

    public static partial class Host
    {
        /// <summary>Clicks the immediate-mode button with this label; false when none was drawn or it was disabled.</summary>
        public static bool ClickGui(string label)
        {
            bool hit = GUI.Pass(label);
            Engine.EndOfFrame();
            return hit;
        }
    }
}
