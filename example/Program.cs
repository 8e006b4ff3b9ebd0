// The start: does the engine's part. Builds the scene, runs the frame loop, reads one command a line on
// standard input and prints the screen after each one.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
    static int Main(string[] args)
    {
        // Parsing and printing use the invariant culture, so "wait 0.5" and the printed positions
        // read and write a dot for decimals whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string prefs = "PlayerPrefs.txt", ranking = null;
        int seed = Environment.TickCount;
        // Options come in name-value pairs; a trailing name with no value is ignored, and an
        // unknown name prints the usage and exits with code 2.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--ranking") ranking = args[i + 1];
            else { Console.Error.WriteLine("usage: example [--prefs FILE] [--seed N] [--ranking URL]"); return 2; }
        }
        // Preferences are opened before the scene is built, and one 1/60 s frame runs before the
        // first print, so the first screen already shows the state after a frame.
        PlayerPrefs.Open(prefs);
        UnityEngine.Random.seed = seed;
        Scene.Build(ranking);
        EngineLoop.Frame(1f / 60f);
        Screen.Print();

        string line;
        // The session ends at the end of input, on "quit", or as soon as the game itself has quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped without an echo or a print; runs of spaces count as one
            // separator.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            Console.WriteLine("> " + line.Trim());
            // A failing command prints only its message and the session goes on. Reflection wraps
            // the called method's own exception, hence InnerException. The screen is printed after
            // every command, failed or not.
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
            Screen.Print();
        }
        return 0;
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // "wait 1.5" runs round(1.5 × 60) = 90 frames of 1/60 s, and "wait 1.5 30" runs 45
                // frames of 1/30 s; a quit stops the frames early.
                int fps = words.Length > 2 ? int.Parse(words[2]) : 60;
                int frames = (int)Math.Round(float.Parse(words[1]) * fps);
                for (int i = 0; i < frames && !Application.hasQuit; i++) EngineLoop.Frame(1f / fps);
                break;
            case "key":
                Input.PressKey(words[1]);
                // A key press gets one 1/60 s frame to take effect before the screen is printed.
                EngineLoop.Frame(1f / 60f);
                break;
            case "swipe":
                Vector2 end = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
                // A swipe is three frames, one per touch: the begin touch sets no position, then
                // the touch moves to the given end point and ends there.
                foreach (Touch touch in new[] { new Touch { phase = TouchPhase.Began }, new Touch { phase = TouchPhase.Moved, position = end }, new Touch { phase = TouchPhase.Ended, position = end } })
                {
                    Input.touches = new[] { touch };
                    EngineLoop.Frame(1f / 60f);
                }
                // Clearing the touches keeps the last Ended touch from being seen again by later
                // frames.
                Input.touches = new Touch[0];
                break;
            case "click":
                Click(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                break;
            case "type":
                // The text is the remaining words joined by single spaces, so "type NickInput John
                // Smith" sets "John Smith".
                Find(words[1]).GetComponent<UIInput>().value = string.Join(" ", words.Skip(2));
                break;
            // Does nothing, so the loop just prints the screen again.
            case "show":
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static GameObject Find(string name)
    {
        // Names need not be unique; the first match in FindObjectsOfType order wins, and no match
        // throws.
        Transform found = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().FirstOrDefault(t => t.name == name);
        if (found == null) throw new ArgumentException("no object " + name);
        return found.gameObject;
    }

    // What a UI button does: calls that public method of the object's components.
    static void Click(GameObject target, string methodName, string argument)
    {
        // Only the first behaviour on the object that has a public instance method of that name is
        // called.
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.gameObject == target))
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null) continue;
            ParameterInfo[] parameters = method.GetParameters();
            // Every parameter gets the same argument text: an enum by its member name, as
            // "Flamengo", anything else through Convert.ChangeType, as "3" for an int.
            object[] values = parameters.Select(p => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, argument) : Convert.ChangeType(argument, p.ParameterType)).ToArray();
            method.Invoke(behaviour, values);
            return;
        }
        throw new ArgumentException("no method " + methodName + " on " + target.name);
    }
}
