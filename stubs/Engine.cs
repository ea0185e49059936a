// Stand-in for the Unity player around the scripts: message dispatch, a frame loop on simulated
// time, and a console in place of the screen and the user's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool running;
        static bool started;
        static int frame;

        /// <summary>Seconds of simulated time a frame lasts.</summary>
        public static float frameTime = 0.02f;

        /// <summary>Runs the project's [RuntimeInitializeOnLoadMethod] methods, once.</summary>
        public static void Start()
        {
            if (started)
            {
                return;
            }
            started = true;
            // Unity runs these methods itself as the player loads; this stub runs them only when
            // Start is called, and looks only in the assembly named Assembly-CSharp.
            foreach (Type t in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp").SelectMany(a => a.GetTypes()))
            {
                foreach (MethodInfo m in t.GetMethods(Declared | BindingFlags.Static).Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                {
                    m.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Calls the method of that name and argument count, private ones and base classes' too;
        /// strings are converted to the parameter's type.
        /// </summary>
        internal static bool Send(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared | BindingFlags.Instance | BindingFlags.Static))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == method && ps.Length == args.Length)
                    {
                        // Unity's SendMessage passes at most one argument, unconverted. This
                        // passes any count and converts strings with the invariant culture, so
                        // "0.5" becomes 0.5f for a float parameter. The first match found,
                        // searching derived classes first, is the one called.
                        m.Invoke(m.IsStatic ? null : target, args.Select((a, i) => a is string s ? Convert.ChangeType(s, ps[i].ParameterType, CultureInfo.InvariantCulture) : a).ToArray());
                        return true;
                    }
                }
            }
            return false;
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject g in GameObject.all.Where(g => g.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    Send(b, message, args);
                }
            }
        }

        internal static bool Step(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy)
            {
                return false;
            }
            if (c.frame == frame || Time.realtimeSinceStartup < c.resumeAt - 1e-4f)
            {
                return true;
            }
            c.frame = frame;
            if (!c.routine.MoveNext())
            {
                return false;
            }
            // WaitForSeconds waits on realtimeSinceStartup, which advances only by frameTime per
            // frame, unlike Unity, which waits on scaled game time; any other yielded value
            // resumes on the next frame.
            c.resumeAt = Time.realtimeSinceStartup + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        /// <summary>One frame: FixedUpdate, coroutines, then the rebuild of changed graphics.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = frameTime;
            Time.realtimeSinceStartup += frameTime;
            // Only FixedUpdate is sent, once a frame, whereas Unity would also call Update and
            // LateUpdate.
            Broadcast("FixedUpdate");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!Step(c))
                {
                    coroutines.Remove(c);
                }
            }
            Rebuild();
        }

        internal static void Rebuild()
        {
            foreach (Graphic g in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Graphic>()).ToList())
            {
                if (g.dirty)
                {
                    g.Rebuild();
                }
            }
        }

        /// <summary>Reads commands until quit or the end of the input, which quits too.</summary>
        public static void Run(TextReader input)
        {
            running = true;
            string line;
            while (running && (line = input.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
            if (running)
            {
                Application.Quit();
            }
        }

        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(' ', 3);
            GameObject target = GameObject.Find(args[0]);
            switch (words[0])
            {
                case "click":
                    Button button = GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                        .LastOrDefault(b => b && (b.name == rest || b.GetComponentInChildren<Text>()?.text == rest));
                    if (!button || !button.interactable)
                    {
                        Console.WriteLine(rest + (button ? " can't be used" : ": no such button"));
                    }
                    else
                    {
                        button.onClick.Invoke();
                    }
                    break;
                case "set":
                    string value = rest.Substring(args[0].Length).Trim();
                    Selectable selectable = target.GetComponent<Selectable>();
                    if (selectable && !selectable.interactable)
                    {
                        Console.WriteLine(args[0] + " can't be used");
                    }
                    else if (selectable is Slider slider)
                    {
                        slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (selectable is Toggle toggle)
                    {
                        toggle.isOn = bool.Parse(value);
                    }
                    else if (selectable is InputField field)
                    {
                        field.text = value;
                    }
                    else
                    {
                        target.GetComponent<Text>().text = value.Replace("\\n", "\n");
                    }
                    break;
                case "send":
                    object[] arg = args.Skip(2).Cast<object>().ToArray();
                    if (new object[] { target }.Concat(target.components).Count(c => Send(c, args[1], arg)) == 0)
                    {
                        Console.WriteLine(args[0] + " has no " + args[1]);
                    }
                    break;
                case "wait":
                    for (float end = Time.realtimeSinceStartup + float.Parse(rest, CultureInfo.InvariantCulture); Time.realtimeSinceStartup < end - 1e-4f;)
                    {
                        Frame();
                    }
                    break;
                case "show":
                    Rebuild();
                    foreach (GameObject g in rest == "" ? GameObject.all.Where(g => g.transform.parent == null).ToList() : new List<GameObject> { target })
                    {
                        Show(g, "");
                    }
                    break;
                case "pause":
                    // Sends a pause and then a resume at once, whereas Unity sends each only when
                    // the application is actually paused or resumed.
                    Broadcast("OnApplicationPause", true);
                    Broadcast("OnApplicationPause", false);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: click NAME, set NAME VALUE, send NAME METHOD [ARG], wait SECONDS, show [NAME], pause, quit");
                    break;
            }
        }

        /// <summary>Prints what the screen shows of an active object and its children.</summary>
        static void Show(GameObject go, string indent)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            Selectable s = go.GetComponent<Selectable>();
            Graphic g = go.GetComponent<Graphic>();
            string shown = s is Slider slider ? slider.value.ToString(CultureInfo.InvariantCulture)
                : s is Toggle toggle ? (toggle.isOn ? "[x]" : "[ ]")
                : s is InputField field ? "\"" + field.text + "\""
                : s ? "[" + s.GetComponentInChildren<Text>().text + "]"
                : g is Text text ? string.Join("\n" + indent + "  | ", text.Lines())
                : g ? g.color.ToString() : "";
            if (s && !s.interactable)
            {
                shown += " (can't be used)";
            }
            if (g is Text && !g.color.Equals(Color.white))
            {
                shown = g.color + " " + shown;
            }
            if (shown != "" || go.transform.children.Count > 0)
            {
                Console.WriteLine(indent + go.name + ": " + shown);
            }
            if (!s)
            {
                foreach (Transform child in go.transform.children)
                {
                    Show(child.gameObject, indent + "  ");
                }
            }
        }
    }
}
