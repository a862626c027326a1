using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What a person does on the phone's screen, one command a line: click, press, type, toggle,
    /// wait, screen, quit.
    /// </summary>
    public static class Commands
    {
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string rest = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "click": return Click(rest);
                    case "press": return Press(rest);
                    case "type": return Type(rest);
                    case "toggle": return Toggle(rest);
                    case "wait": Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return "";
                    case "screen": return Screen();
                    case "pause": Engine.Broadcast("OnApplicationPause", true); return "";
                    case "resume": Engine.Broadcast("OnApplicationPause", false); return "";
                    case "quit": Application.Quit(); return "";
                    default: return "unknown command: " + words[0] + "\n";
                }
            }
            catch (Exception e) { return "error: " + (e.InnerException ?? e).Message + "\n"; }
        }

        static T Held<T>(GameObject go) where T : Component
        {
            return go.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject == go);
        }

        static GameObject Visible(string path)
        {
            GameObject go = Engine.Lookup(path);
            if (go == null) throw new Exception("no object " + path);
            if (!Shown(go)) throw new Exception(path + " is not on the screen");
            return go;
        }

        static string Click(string path)
        {
            Button b = Held<Button>(Visible(path)) ?? throw new Exception(path + " is no button");
            if (!b.interactable || !b.enabled) return path + " is not interactable\n";
            b.onClick.Invoke();
            return "";
        }

        /// <summary>The first active component of the type; "Type#n" names the n-th (cards made from one prefab).</summary>
        static Component Find(string typeName)
        {
            string[] p = typeName.Split('#');
            return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<Component>().Where(c => c.gameObject == g))
                .Where(c => c.GetType().Name == p[0]).Skip(p.Length > 1 ? int.Parse(p[1]) - 1 : 0).FirstOrDefault()
                ?? throw new Exception("no active " + typeName);
        }

        static string Press(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            string[] target = parts[0].Split('.');
            Component c = Find(target[0]);
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == target[1] && x.GetParameters().Length == (parts.Length > 1 ? 1 : 0))
                ?? throw new Exception("no method " + parts[0]);
            object[] args = parts.Length > 1 ? new[] { Convert.ChangeType(parts[1], m.GetParameters()[0].ParameterType) } : null;
            m.Invoke(c, args);
            return "";
        }

        static string Type(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            string text = parts.Length > 1 ? parts[1] : "";
            InputField field;
            if (parts[0].Contains('/')) field = GameObject.Find(parts[0])?.GetComponent<InputField>();
            else
            {
                string[] target = parts[0].Split('.');
                Component c = Find(target[0]);
                object value = c.GetType().GetField(target[1])?.GetValue(c) ?? throw new Exception("no field " + parts[0]);
                field = value as InputField ?? Held<InputField>(value as GameObject ?? ((Component)value).gameObject);
            }
            if (field == null) throw new Exception(parts[0] + " is no input field");
            field.text = text;
            field.onEndEdit.Invoke(text);
            return "";
        }

        static string Toggle(string rest)
        {
            string[] parts = rest.Split(' ');
            UnityEngine.UI.Toggle t = Held<UnityEngine.UI.Toggle>(Visible(parts[0])) ?? throw new Exception(parts[0] + " is no toggle");
            t.isOn = parts.Length < 2 || parts[1] == "on";
            return "";
        }

        /// <summary>Active and not moved off the screen (the GameDoor dialogs hide at 5000,5000).</summary>
        public static bool Shown(GameObject go)
        {
            Vector3 p = go.transform.position;
            return go.activeInHierarchy && Math.Abs(p.x) < 4000 && Math.Abs(p.y) < 4000;
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!Shown(go)) continue;
                string path = Engine.PathOf(go);
                foreach (Component c in go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go))
                {
                    switch (c)
                    {
                        case Text t when t.text != "": sb.AppendLine(path + ": Text \"" + t.text.Replace("\n", "\\n") + "\""); break;
                        case InputField f: sb.AppendLine(path + ": InputField \"" + f.text + "\""); break;
                        case UnityEngine.UI.Toggle t: sb.AppendLine(path + ": Toggle " + (t.isOn ? "on" : "off")); break;
                        case Slider s: sb.AppendLine(path + ": Slider " + s.value); break;
                        case Button b: sb.AppendLine(path + ": Button" + (b.interactable ? "" : " (not interactable)")); break;
                        case Image i when (i.overrideSprite ?? i.sprite) != null: sb.AppendLine(path + ": Image " + (i.overrideSprite ?? i.sprite).name); break;
                    }
                }
            }
            return sb.ToString();
        }
    }
}
