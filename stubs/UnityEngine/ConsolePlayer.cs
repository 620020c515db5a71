// Stand-in for the Unity engine, not Unity itself: the console player, which stands for the screen
// and the touches. Commands: click NAME [N], type NAME TEXT, wait SECONDS, show [NAME], quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public class ConsolePlayer
    {
        readonly TextReader input;
        readonly TextWriter output;

        public ConsolePlayer(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        /// <summary>
        /// Plays until quit or the end of the input.
        /// </summary>
        public void Run()
        {
            string line;
            while ((line = input.ReadLine()) != null && Execute(line))
            {
            }
        }

        /// <summary>
        /// Carries out one command, and answers one that it does not know with one line; false after
        /// quit. A click or type also runs one frame.
        /// </summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string name = words.Length > 1 ? words[1] : null;
            string rest = words.Length > 2 ? words[2] : null;
            int n = 1;
            float seconds;
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "quit":
                    return false;
                case "click" when name != null && (rest == null || int.TryParse(rest, out n)):
                    Button button = Screen().Select(g => g.GetComponent<Button>()).Where(b => b != null && b.gameObject.name == name).Skip(n - 1).FirstOrDefault();
                    if (button == null)
                    {
                        output.WriteLine("No active button named " + name + (n > 1 ? " (" + n + ")" : "") + ".");
                    }
                    else if (!button.interactable)
                    {
                        output.WriteLine(name + " is not interactable.");
                    }
                    else
                    {
                        Engine.Run(button.onClick.Invoke);
                        Engine.Frame();
                    }
                    break;
                case "type" when name != null:
                    InputField field = Screen().Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null && f.gameObject.name == name);
                    if (field == null)
                    {
                        output.WriteLine("No active input field named " + name + ".");
                        break;
                    }
                    // The text is replaced and onEndEdit raised at once; in Unity, onEndEdit is
                    // raised when the user finishes editing, on submit or on losing focus, and
                    // assigning text in code does not raise it.
                    field.text = rest ?? "";
                    Engine.Run(() => field.onEndEdit.Invoke(field.text));
                    Engine.Frame();
                    break;
                case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                    Engine.RunFrames(seconds);
                    break;
                case "show":
                    GameObject shown = Screen().FirstOrDefault(g => g.name == name);
                    if (name != null && shown == null)
                    {
                        output.WriteLine("No active object named " + name + ".");
                    }
                    foreach (GameObject root in name == null ? Engine.roots.ToList() : shown == null ? new List<GameObject>() : new List<GameObject> { shown })
                    {
                        Print(root, 0);
                    }
                    break;
                default:
                    output.WriteLine("Unknown command: " + line.Trim() + " (click NAME [N], type NAME TEXT, wait SECONDS, show [NAME], quit)");
                    break;
            }
            return true;
        }

        /// <summary>
        /// The active objects, in hierarchy order.
        /// </summary>
        static IEnumerable<GameObject> Screen() => Engine.roots.ToList().SelectMany(Shown);

        static IEnumerable<GameObject> Shown(GameObject go) =>
            go.activeSelf ? new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Shown(c.gameObject))) : Enumerable.Empty<GameObject>();

        void Print(GameObject go, int depth)
        {
            if (!go.activeSelf)
            {
                return;
            }
            var parts = new List<string> { new string(' ', depth * 2) + go.name };
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case Text t:
                        parts.Add(Quote(t.text));
                        break;
                    case Image i:
                        parts.Add("image:" + (i.sprite == null ? "none" : i.sprite.name)
                            + (i.fillAmount < 1 ? " fill:" + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "")
                            + (i.color.Equals(Color.white) ? "" : " colour:" + i.color));
                        break;
                    case Button b:
                        parts.Add(b.interactable ? "[button]" : "[button, not interactable]");
                        break;
                    case InputField f:
                        parts.Add("[input " + Quote(f.text) + "]");
                        break;
                    case Animator a when a.state != null:
                        parts.Add("<" + string.Join(" ", a.bools.Select(p => p.Key + "=" + p.Value).Prepend(a.state)) + ">");
                        break;
                }
            }
            output.WriteLine(string.Join(" ", parts));
            foreach (Transform child in go.transform)
            {
                Print(child.gameObject, depth + 1);
            }
        }

        static string Quote(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";
    }
}
