// The start: builds a scene, then runs the commands read from standard input (one a line) as a player would act.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Every number is parsed and printed with the invariant culture, so "1.5" reads and prints the
    /// same whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        // Exit code 1 means a missing or unknown scene name; 0 means input ran out or the
        // application asked to quit.
        if (args.Length < 1)
        {
            Console.WriteLine("usage: SCENE [WIDTHxHEIGHT]   (SCENE: " + string.Join(", ", Scenes.Names) + ")");
            return 1;
        }
        // The size is split on 'x' after lowering case, so "800X600" and "800x600" both give 800
        // by 600. It is set before Build so the scene's UI helpers lay out against it.
        if (args.Length > 1)
        {
            string[] size = args[1].ToLowerInvariant().Split('x');
            Screen.width = int.Parse(size[0], Inv);
            Screen.height = int.Parse(size[1], Inv);
        }
        try
        {
            // Build throws ArgumentException for a name it does not know; that ends the run with
            // the message instead of reading commands.
            Scenes.Build(args[0]);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine(e.Message);
            return 1;
        }
        // quitRequested is checked before each read, so a command that quits stops the loop
        // without taking another line.
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Execute(line);
        return 0;
    }

    public static void Execute(string line)
    {
        // Splitting on a null separator list splits on any whitespace. Blank lines and lines whose
        // first word starts with # are ignored.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // rest keeps the text after the command word with its inner spacing, so "gui  Play Again"
        // gives the label "Play Again".
        string rest = line.Trim().Substring(w[0].Length).Trim();
        // A missing word (index out of range), a bad number or a failing handler is printed with
        // the line, and the next line still runs.
        try
        {
            switch (w[0])
            {
                case "frames": Engine.Frames(int.Parse(w[1], Inv)); break;
                case "press": Mouse(w, true, true, false); break;
                case "move": Mouse(w, false, true, false); break;
                case "release": Mouse(w, false, false, true); break;
                case "key": Input.SetKey(Enum.Parse<KeyCode>(w[1]), true); break;
                case "unkey": Input.SetKey(Enum.Parse<KeyCode>(w[1]), false); break;
                // Words after the method are rejoined with single spaces into one argument, so
                // "click Foo Bar a b" passes "a b".
                case "click": Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
                case "gui": Input.clickedLabel = rest; Engine.Frame(); break;
                case "collide": Contact(w, Engine.Collide); break;
                case "enter": Contact(w, Engine.TriggerEnter); break;
                case "exit": Contact(w, Engine.TriggerExit); break;
                case "show": Show(); break;
                case "pos": Pos(w[1]); break;
                default: Console.WriteLine("unknown command: " + line.Trim()); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error in '" + line.Trim() + "': " + e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// The position changes only when both coordinates are given, so a bare "release" ends where
    /// the last move left the pointer. All three flags are then set together, and one frame runs.
    /// </summary>
    static void Mouse(string[] w, bool down, bool held, bool up)
    {
        if (w.Length > 2) Input.mousePosition = new Vector3(float.Parse(w[1], Inv), float.Parse(w[2], Inv), 0f);
        Input.mouseDown = down;
        Input.mouseHeld = held;
        Input.mouseUp = up;
        Engine.Frame();
    }

    /// <summary>
    /// Both objects are looked up by name among active objects; the first missing one is reported.
    /// Otherwise a goes first to the handler, then a frame runs so the effects show.
    /// </summary>
    static void Contact(string[] w, Action<GameObject, GameObject> deliver)
    {
        GameObject a = GameObject.Find(w[1]), b = GameObject.Find(w[2]);
        if (a == null || b == null)
        {
            Console.WriteLine("no active object named " + (a == null ? w[1] : w[2]));
            return;
        }
        deliver(a, b);
        Engine.Frame();
    }

    // What a wired UI button or animation event does: the public method on the scene's component of that type.
    static void Click(string type, string method, string arg)
    {
        // Inactive components are searched too, but OrderBy puts those on active objects first,
        // since false sorts before true.
        Component target = Object.FindObjectsOfType<Component>(true)
            .Where(c => c.GetType().Name == type).OrderBy(c => !c.gameObject.activeInHierarchy).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("no component " + type);
            return;
        }
        // given is 0 or 1. A method qualifies if it has at least that many parameters and defaults
        // for the rest; the fewest parameters wins, so with no argument Foo() beats Foo(int x =
        // 0).
        int given = arg == null ? 0 : 1;
        MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.Name == method)
            .Where(x => x.GetParameters().Length >= given && x.GetParameters().Skip(given).All(p => p.HasDefaultValue))
            .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
        if (m == null)
        {
            Console.WriteLine("no method " + type + "." + method + (arg == null ? "()" : "(" + arg + ")"));
            return;
        }
        ParameterInfo[] ps = m.GetParameters();
        // Only the first parameter gets the converted text, the others their declared defaults. A
        // conversion failure here reaches Execute's handler, not the catch below.
        object[] values = ps.Select((p, i) => i < given ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
        try
        {
            // Invoke wraps the method's own exceptions in TargetInvocationException, so the inner
            // exception is the one printed.
            object result = m.Invoke(target, values);
            if (m.ReturnType != typeof(void)) Console.WriteLine(type + "." + method + ": " + result);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine("Exception in " + type + "." + method + ": " + e.InnerException);
        }
    }

    /// <summary>
    /// Covers strings, bools, enums by case-insensitive name, and Vector3 as "x,y,z" such as
    /// "1,2.5,0". Anything else goes through ChangeType with the invariant culture, so "3" becomes
    /// an int 3.
    /// </summary>
    static object Convert(string arg, Type t)
    {
        if (t == typeof(string)) return arg;
        if (t == typeof(bool)) return bool.Parse(arg);
        if (t.IsEnum) return Enum.Parse(t, arg, true);
        if (t == typeof(Vector3))
        {
            float[] v = arg.Split(',').Select(s => float.Parse(s, Inv)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        return System.Convert.ChangeType(arg, t, Inv);
    }

    // Every active text, then the active panels.
    static void Show()
    {
        // Without the includeInactive flag only active objects are searched. TMP texts must also
        // be enabled, while TextMesh is printed without that check.
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            if (c is TMP_Text t && t.enabled) Console.WriteLine(c.gameObject.name + ": " + OneLine(t.text));
            else if (c is TextMesh m) Console.WriteLine(c.gameObject.name + ": " + OneLine(m.text));
        }
        // Panels are recognised by name alone: any active object in Engine.objects whose name ends
        // in "Panel".
        Console.WriteLine("panels: " + string.Join(", ",
            Engine.objects.Where(g => g.activeInHierarchy && g.name.EndsWith("Panel")).Select(g => g.name)));
    }

    /// <summary>
    /// Null prints as empty, and newlines become a literal \n so each text stays on one output
    /// line.
    /// </summary>
    static string OneLine(string s) => (s ?? "").Replace("\n", "\\n");

    static void Pos(string name)
    {
        // The active-object lookup is tried first, then any object of that name in Engine.objects.
        GameObject g = GameObject.Find(name) ?? Engine.objects.FirstOrDefault(o => o.name == name);
        if (g == null)
        {
            Console.WriteLine("no object named " + name);
            return;
        }
        Console.WriteLine(name + ": position " + V(g.transform.position) + " angles " + V(g.transform.localEulerAngles) +
            " active " + g.activeInHierarchy);
    }

    /// <summary>
    /// Two decimals with the invariant culture: (0, 14, -9) prints as (0.00, 14.00, -9.00).
    /// </summary>
    static string V(Vector3 v) => string.Format(Inv, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);
}
