// Stands in for the screen, mouse and keyboard: typed commands, one a line, show the scene and
// drive its controls (show, click, type, choose, drag, wait, quit); a frame runs after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Bitsplash.DatePicker;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Commands
    {
        static TextReader input;
        static TextWriter output;

        /// <summary>Runs a script of commands and returns what they printed.</summary>
        public static string Run(string script)
        {
            var w = new StringWriter();
            Run(new StringReader(script), w);
            return w.ToString();
        }

        /// <summary>Runs commands from reader until quit or the end of the input.</summary>
        public static void Run(TextReader reader, TextWriter writer)
        {
            (input, output) = (reader, writer);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                try
                {
                    if (!Execute(line))
                        break;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                Engine.Frame();
                writer.Flush();
            }
            (input, output) = (null, null);
        }

        /// <summary>Prints the prompt and reads the answer from the next input line (empty at the end of input).</summary>
        public static string ReadAnswer(string prompt)
        {
            Say(prompt);
            return input?.ReadLine()?.Trim() ?? "";
        }

        /// <summary>Prints a note of what the program shows the user (to the commands' output while they run).</summary>
        public static void Say(string text) => (output ?? Scene.Log).WriteLine(text);

        static bool Execute(string line)
        {
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            (string path, string arg) = SplitPath(rest);
            switch (cmd)
            {
                case "quit":
                    return false;
                case "show":
                    if (path.Length == 0)
                        foreach (GameObject root in Engine.roots.ToArray())
                            Print(root, 0);
                    else if (Target(path) is GameObject shown)
                        Print(shown, 0);
                    break;
                case "wait":
                    float until = Time.time + float.Parse(rest, CultureInfo.InvariantCulture) - Time.deltaTime - 1e-4f;
                    while (Time.time < until)
                        Engine.Frame();
                    break;
                case "click":
                    Click(path);
                    break;
                case "type":
                    if (Control<TMP_InputField>(path) is TMP_InputField field)
                    {
                        // The whole text is set in one step and only onEndEdit is raised; the
                        // field is never selected or deselected, so onSelect and onDeselect do not
                        // fire as they do when a user edits a TextMeshPro field.
                        field.text = arg;
                        field.onEndEdit.Invoke(field.text);
                    }
                    break;
                case "choose":
                    Choose(path, arg);
                    break;
                case "drag":
                    Drag(path, arg);
                    break;
                default:
                    output.WriteLine("unknown command: " + cmd);
                    break;
            }
            return true;
        }

        static (string, string) SplitPath(string rest)
        {
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end > 0)
                    return (rest.Substring(1, end - 1), rest.Substring(end + 1).TrimStart());
            }
            int space = rest.IndexOf(' ');
            return space < 0 ? (rest, "") : (rest.Substring(0, space), rest.Substring(space + 1));
        }

        // ---- paths ----

        static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            GameObject go = Pick(Engine.roots, parts[0]) ?? Pick(All(Engine.roots).Where(g => g.activeInHierarchy), parts[0]);
            foreach (string part in parts.Skip(1))
                if (go == null || (go = Pick(go.transform.children.Select(t => t.gameObject), part)) == null)
                    return null;
            return go;
        }

        static IEnumerable<GameObject> All(IEnumerable<GameObject> gos) =>
            gos.SelectMany(g => new[] { g }.Concat(All(g.transform.children.Select(t => t.gameObject))));

        /// <summary>name, or name#n for the n-th (1-based) active one of that name.</summary>
        static GameObject Pick(IEnumerable<GameObject> gos, string part)
        {
            int hash = part.LastIndexOf('#');
            int n = hash > 0 && int.TryParse(part.Substring(hash + 1), out int k) ? k : 0;
            string name = n > 0 ? part.Substring(0, hash) : part;
            GameObject[] same = gos.Where(g => g.name == name).ToArray();
            GameObject[] active = same.Where(g => g.activeSelf).ToArray();
            return n > 0 ? active.ElementAtOrDefault(n - 1) : active.FirstOrDefault() ?? same.FirstOrDefault();
        }

        /// <summary>The object at path, active in the hierarchy; otherwise says why not.</summary>
        static GameObject Target(string path)
        {
            GameObject go = Find(path);
            if (go == null)
                output.WriteLine("not found: " + path);
            else if (!go.activeInHierarchy)
                output.WriteLine("inactive: " + path);
            else
                return go;
            return null;
        }

        static T Control<T>(string path) where T : Selectable
        {
            GameObject go = Target(path);
            if (go == null)
                return null;
            T c = go.GetComponentInChildren<T>();
            if (c == null)
                output.WriteLine($"no {typeof(T).Name} at {path}");
            else if (!Interactable(c.gameObject))
                output.WriteLine("not interactable: " + path);
            else
                return c;
            return null;
        }

        /// <summary>False for a non-interactable Selectable or under a CanvasGroup that blocks it.</summary>
        static bool Interactable(GameObject go)
        {
            if (go.GetComponent<Selectable>() is Selectable s && !s.interactable)
                return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.enabled)
                {
                    if (!g.interactable || !g.blocksRaycasts)
                        return false;
                    if (g.ignoreParentGroups)
                        break;
                }
            return true;
        }

        // ---- pointer ----

        /// <summary>The object itself or the nearest ancestor that handles T, as the event system would pick.</summary>
        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any())
                    return t.gameObject;
            return null;
        }

        static T[] Handlers<T>(GameObject go) =>
            go.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();

        /// <summary>Delivers one event to each handler of T on target.</summary>
        static void Send<T>(GameObject target, Action<T> deliver)
        {
            foreach (T h in Handlers<T>(target))
                deliver(h);
        }

        /// <summary>The object at path that handles the pointer (picked by handler), if it is interactable; otherwise says why not.</summary>
        static GameObject Pointed(string path, string verb, Func<GameObject, GameObject> handler)
        {
            // A target that is not interactable, or sits under a CanvasGroup that does not block
            // raycasts, gets no event here; in Unity the click would still reach its handlers, or
            // pass through to whatever lies behind.
            GameObject go = Target(path), target = go == null ? null : handler(go);
            if (go != null && target == null)
                output.WriteLine($"nothing to {verb}: " + path);
            else if (target != null && !Interactable(target))
                output.WriteLine("not interactable: " + path);
            else
                return target;
            return null;
        }

        static void Click(string path)
        {
            GameObject target = Pointed(path, "click", go => Handler<IPointerClickHandler>(go));
            if (target == null)
                return;
            // Only OnPointerClick is sent; Unity's input module also sends pointer enter, down, up
            // and exit events around a click.
            var e = new PointerEventData();
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(e));
        }

        static void Drag(string path, string points)
        {
            GameObject target = Pointed(path, "drag", go => Handler<IDragHandler>(go) ?? Handler<IBeginDragHandler>(go) ?? Handler<IEndDragHandler>(go));
            if (target == null)
                return;
            Vector2[] pts = points.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p =>
            {
                string[] xy = p.Split(',');
                return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
            }).ToArray();
            if (pts.Length == 0)
            {
                output.WriteLine("no points: " + path);
                return;
            }
            // Only begin, drag and end events are sent, with no drag threshold, no
            // OnInitializePotentialDrag and no OnDrop on the object under the last point, all of
            // which Unity's event system raises.
            var e = new PointerEventData { position = pts[0] };
            Send<IBeginDragHandler>(target, h => h.OnBeginDrag(e));
            foreach (Vector2 p in pts)
            {
                (e.delta, e.position) = (p - e.position, p);
                Send<IDragHandler>(target, h => h.OnDrag(e));
            }
            Send<IEndDragHandler>(target, h => h.OnEndDrag(e));
        }

        static void Choose(string path, string option)
        {
            GameObject go = Target(path);
            if (go == null)
                return;
            if (go.GetComponentInChildren<DatePickerSettings>() is DatePickerSettings picker)
            {
                string[] dates = option.Split("..");
                DateTime from = DateTime.ParseExact(dates[0].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                DatePickerCollection selection = picker.Content.Selection;
                if (dates.Length > 1)
                    selection.SelectRange(from, DateTime.ParseExact(dates[1].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture));
                else if (picker.Content.SelectionMode == SelectionType.Multiple)
                    selection.Add(from);
                else
                    selection.SelectOne(from);
            }
            else if (Control<TMP_Dropdown>(path) is TMP_Dropdown dropdown)
            {
                int index = dropdown.options.FindIndex(o => o.text == option);
                if (index < 0)
                    output.WriteLine($"no option '{option}' at {path}");
                else
                    dropdown.value = index;
            }
        }

        // ---- show ----

        static void Print(GameObject go, int depth)
        {
            if (!go.activeSelf)
                return;
            var line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
            if (go.GetComponent<CanvasGroup>() is CanvasGroup g && g.enabled && g.alpha <= 0)
            {
                output.WriteLine(line.Append(" (hidden)"));
                return;
            }
            foreach (Component c in go.components)
                line.Append(c switch
                {
                    TMP_InputField f => $" [input \"{Escape(f.text)}\"]",
                    TMP_Dropdown d => " [" + string.Join(" | ", d.options.Select((o, i) => i == d.value ? $"*{o.text}*" : o.text)) + "]",
                    Toggle t => t.isOn ? " [x]" : " [ ]",
                    Button _ => " [button]",
                    Image i when i.enabled && i.sprite && !string.IsNullOrEmpty(i.sprite.name) => $" <{i.sprite.name}>",
                    TMP_Text t when t.enabled && t.alpha > 0 => $" \"{Escape(t.text)}\"",
                    DatePickerSettings p => " [dates " + string.Join(", ", Enumerable.Range(0, p.Content.Selection.Count)
                        .Select(i => p.Content.Selection.GetItem(i).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))) + "]",
                    _ => "",
                });
            if (go.GetComponent<Selectable>() != null && !Interactable(go))
                line.Append(" (off)");
            output.WriteLine(line);
            foreach (Transform child in go.transform.children.ToArray())
                Print(child.gameObject, depth + 1);
        }

        static string Escape(string s) => s.Replace("\n", "\\n");
    }
}
