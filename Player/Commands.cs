/*
 * Turns one line of input into an action on the running scene and returns the text to print: empty
 * on success, one line for a refusal or an error. Objects are reached by engine path (click,
 * toggle, screen) or by a component's type name among active objects (press, type). Failures
 * inside a command are thrown and caught in Run, so a bad line prints one error line and the loop
 * goes on. Shown decides what counts as on screen, for clicking and for the screen listing alike.
 */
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
            // Splits into at most two parts, the command word and the rest of the line, kept whole
            // so typed text keeps its spaces.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string rest = words.Length > 1 ? words[1] : "";
            // Exceptions from the reflection calls arrive wrapped by MethodInfo.Invoke, so the
            // catch prints the inner exception's message when there is one.
            try
            {
                switch (words[0])
                {
                    case "click": return Click(rest);
                    case "press": return Press(rest);
                    case "type": return Type(rest);
                    case "toggle": return Toggle(rest);
                    // Parsed with the invariant culture, so wait 0.5 means half a second in any
                    // locale; Engine.Run gets the whole span, the call Program.Main makes with one
                    // frame's time when idle.
                    case "wait": Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return "";
                    case "screen": return Screen();
                    // Pause sends focus loss before pause; resume sends the two in reverse order.
                    case "pause": Engine.Broadcast("OnApplicationFocus", false); Engine.Broadcast("OnApplicationPause", true); return "";
                    case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); return "";
                    case "quit": Application.Quit(); return "";
                    default: return "unknown command: " + words[0] + "\n";
                }
            }
            catch (Exception e) { return "error: " + (e.InnerException ?? e).Message + "\n"; }
        }

        static T Held<T>(GameObject go) where T : Component
        {
            // Only a component on go itself counts, those on its children are filtered out; null
            // means go has none.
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
            // A disabled or non-interactable button is reported as a plain line, not an error, and
            // its listeners are not run.
            if (!b.interactable || !b.enabled) return path + " is not interactable\n";
            b.onClick.Invoke();
            return "";
        }

        /// <summary>The first active object holding the component; "Component#n" the n-th (rows of a list).</summary>
        static Component Find(string typeName)
        {
            string[] nth = typeName.Split('#');
            // Matching is by exact runtime type name, in AllObjects order: Combo#2 skips one match
            // and takes the second; without #n the first match is taken.
            return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<Component>().Where(c => c.gameObject == g))
                .Where(c => c.GetType().Name == nth[0]).Skip(nth.Length > 1 ? int.Parse(nth[1]) - 1 : 0).FirstOrDefault()
                ?? throw new Exception("no active " + typeName);
        }

        static string Press(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            string[] target = parts[0].Split('.');
            Component c = Find(target[0]);
            // Only public methods are searched: one with a single parameter when an argument
            // follows, else one with none; press Type.Method 3 converts "3" to that parameter's
            // type with Convert.ChangeType.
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
            // A target with a slash is found by GameObject.Find; otherwise Type.Field names a
            // public field holding an InputField, a GameObject or another component, whose own
            // InputField is used.
            if (parts[0].Contains('/')) field = GameObject.Find(parts[0])?.GetComponent<InputField>();
            else
            {
                string[] target = parts[0].Split('.');
                Component c = Find(target[0]);
                object value = c.GetType().GetField(target[1])?.GetValue(c) ?? throw new Exception("no field " + parts[0]);
                field = value as InputField ?? Held<InputField>(value as GameObject ?? ((Component)value).gameObject);
            }
            if (field == null) throw new Exception(parts[0] + " is no input field");
            // The text is set, then onEndEdit is raised with it as when a person finishes editing;
            // with nothing after the target the field is cleared.
            field.text = text;
            field.onEndEdit.Invoke(text);
            return "";
        }

        static string Toggle(string rest)
        {
            string[] parts = rest.Split(' ');
            UnityEngine.UI.Toggle t = Held<UnityEngine.UI.Toggle>(Visible(parts[0])) ?? throw new Exception(parts[0] + " is no toggle");
            // With no state word, or with on, it turns on; any other word, such as off, turns it
            // off.
            t.isOn = parts.Length < 2 || parts[1] == "on";
            return "";
        }

        /// <summary>Active and not moved off the screen (the GameDoor dialogs hide at 5000,5000).</summary>
        public static bool Shown(GameObject go)
        {
            Vector3 p = go.transform.position;
            // World position is compared, so an active object at 5000,5000 is hidden while one at
            // 3999 still counts as shown.
            return go.activeInHierarchy && Math.Abs(p.x) < 4000 && Math.Abs(p.y) < 4000;
        }

        public static string Screen()
        {
            return string.Concat(Engine.Roots().Select(Describe));
        }

        /// <summary>What the object and its children show. A shown part with nothing to tell of (an
        /// overlay, a picture the stand-in holds no art for) is named by its path, the topmost only.</summary>
        static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            string path = Engine.PathOf(go);
            // Each own component adds at most one line, by the first case it matches; newlines in
            // a text become \n so each entry stays on one line.
            if (Shown(go))
                foreach (Component c in go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go))
                {
                    switch (c)
                    {
                        case Text t when t.text != "": sb.AppendLine(path + ": Text \"" + t.text.Replace("\n", "\\n") + "\""); break;
                        case InputField f: sb.AppendLine(path + ": InputField \"" + f.text + "\""); break;
                        case UnityEngine.UI.Toggle t: sb.AppendLine(path + ": Toggle " + (t.isOn ? "on" : "off")); break;
                        case Slider s: sb.AppendLine(path + ": Slider " + s.value); break;
                        case Button b: sb.AppendLine(path + ": Button" + (b.interactable ? "" : " (not interactable)")); break;
                        case Image i:
                            // The override sprite is listed in place of the sprite; fill appears
                            // only below 1, e.g. 0.25 prints fill 0.25, with up to three decimals.
                            Sprite sprite = i.overrideSprite ?? i.sprite;
                            sb.AppendLine(path + ": Image" + (sprite != null ? " " + sprite.name : "")
                                + (i.fillAmount < 1 ? " fill " + i.fillAmount.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) : ""));
                            break;
                    }
                }
            var kids = Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).Select(k => (k, Describe(k))).ToList();
            if (sb.Length == 0 && kids.All(k => k.Item2 == "")) return "";
            // A shown child with an empty description is named by its path and its first
            // non-Transform component type, or GameObject; its descendants add nothing more.
            foreach (var (kid, text) in kids)
                sb.Append(text == "" && Shown(kid)
                    ? Engine.PathOf(kid) + ": " + (kid.GetComponentsInChildren<Component>().FirstOrDefault(c => c.gameObject == kid && !(c is Transform))?.GetType().Name ?? "GameObject") + "\n"
                    : text);
            return sb.ToString();
        }
    }
}
