// The example player: the host's part. It loads the Lobby, runs frames of 0.02 s and feeds the
// commands typed on standard input to the game, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const float FrameTime = 0.02f;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
        string line;
        // The loop stops at the end of input, when ReadLine gives null, or when Run sees quit;
        // either way the preferences are saved once below.
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
        PlayerPrefs.Save();
    }

    public static void Start(string prefsPath)
    {
        // Reset comes first because it clears the registered scenes; Scenes.Register after it puts
        // Lobby and Game back before the load is asked for.
        Engine.Reset();
        Engine.PrefsPath = prefsPath;
        Scenes.Register();
        SceneManager.LoadScene("Lobby");
        // LoadScene only marks the scene, and this frame builds the Lobby at its end, so the
        // Lobby's Start methods run on the first frame a later command steps.
        Engine.Frame(FrameTime);
    }

    // Runs one command; false on quit.
    public static bool Run(string line)
    {
        Console.WriteLine("> " + line);
        // At most four parts, so the argument of send keeps its spaces: "send Obj Set a b" gives
        // send, Obj, Set and "a b".
        var words = line.Split(' ', 4);
        try
        {
            // A missing word, as in a bare "wait", throws an index error that the catch below
            // prints like any other failure, and the loop goes on.
            switch (words[0])
            {
                case "wait":
                    Wait(words[1]);
                    break;
                case "hold":
                    // The mouse stays down through the waited frames; the extra frame after
                    // release is the one in which Engine.MouseReleased reads true, since the last
                    // waited frame left mouseWasHeld set.
                    Engine.MouseHeld = true;
                    Wait(words[1]);
                    Engine.MouseHeld = false;
                    Engine.Frame(FrameTime);
                    break;
                case "back":
                    Engine.PressKey(KeyCode.Escape);
                    Engine.Frame(FrameTime);
                    break;
                case "click":
                    // No frame is run: the listeners fire at once, and a button that is not
                    // interactable is passed over without an error.
                    var button = Get(words[1]).GetComponent<Button>() ?? throw new ArgumentException(words[1] + " is not a button");
                    if (button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                    break;
                case "drag":
                    Engine.Drag(Get(words[1]).transform.position, Get(words[2]).transform.position);
                    break;
                case "send":
                    Send(Get(words[1]), words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "show":
                    foreach (var root in Engine.Roots)
                    {
                        Show(root.transform, 0);
                    }
                    break;
                case "quit":
                    return false;
                case "":
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
        return true;
    }

    // The active object of that name, or null.
    public static GameObject Find(string name)
    {
        // Depth-first from each root in creation order; an inactive object hides its whole
        // subtree, and the first name match wins.
        GameObject Search(Transform t)
        {
            if (!t.gameObject.activeSelf)
            {
                return null;
            }
            if (t.gameObject.name == name)
            {
                return t.gameObject;
            }
            return Enumerable.Range(0, t.childCount).Select(i => Search(t.GetChild(i))).FirstOrDefault(g => g != null);
        }
        return Engine.Roots.Select(r => Search(r.transform)).FirstOrDefault(g => g != null);
    }

    private static GameObject Get(string name) => Find(name) ?? throw new ArgumentException("no active object " + name);

    private static void Wait(string seconds)
    {
        // Seconds become a whole number of frames, parsed with the invariant culture so "0.5"
        // reads the same everywhere: 0.5 / 0.02 gives 25 frames, and zero or less runs none.
        int frames = (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / FrameTime);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    // As UnitySendMessage: the method on each component that has it, ARG as its string parameter.
    private static void Send(GameObject target, string method, string arg)
    {
        bool sent = false;
        foreach (var component in target.GetComponents<MonoBehaviour>())
        {
            var m = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                // A parameterless method gets no arguments; otherwise its one argument is ARG, or
                // the parameter's default when no ARG was typed.
                m.Invoke(component, m.GetParameters().Length == 0 ? null : new object[] { arg ?? m.GetParameters()[0].DefaultValue });
                sent = true;
            }
        }
        // Every component with the method is called; the error comes only when none has it.
        if (!sent)
        {
            throw new ArgumentException("no method " + method + " on " + target.name);
        }
    }

    private static void Show(Transform t, int depth)
    {
        var go = t.gameObject;
        if (!go.activeSelf)
        {
            return;
        }
        var line = new string(' ', depth * 2) + go.name;
        var image = go.GetComponent<Image>();
        if (image != null)
        {
            // A shown image adds its sprite's name, a disabled one the word hidden.
            line += image.enabled ? " " + image.sprite.name : " hidden";
        }
        var text = go.GetComponent<Text>();
        if (text != null)
        {
            line += " \"" + text.text + "\"";
        }
        if (go.GetComponent<Button>() is Button button && !button.interactable)
        {
            line += " disabled";
        }
        // x is printed only when not zero, with at most one decimal: 12.34 shows as x=12.3, 300 as
        // x=300.
        if (t.localPosition.x != 0)
        {
            line += " x=" + t.localPosition.x.ToString("0.#", CultureInfo.InvariantCulture);
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), depth + 1);
        }
    }
}
