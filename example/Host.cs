// The console host's commands: it plays the touch screen, the physics triggers and the display
// for the scenes Scenes builds, and runs the player loop in frames of 1/30 s.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Starts the game and runs one command at a time: tap NAME, enter NAME, exit NAME, wait SECONDS,
/// screen.
/// </summary>
public static class Host
{
    private const float Step = 1f / 30f;

    /// <summary>Registers the scenes, loads the menu and runs its first frame.</summary>
    public static void Start(bool dlc)
    {
        Engine.Reset();
        Scenes.Register(dlc);
        Engine.LoadScene("Menu");
        Frame();
    }

    /// <summary>Runs one command and returns everything printed meanwhile (the game's log too).</summary>
    public static string Run(string command)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(output));
        try
        {
            Execute(command.Trim());
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>OnApplicationQuit on every live component.</summary>
    public static void Quit()
    {
        Engine.Quit();
    }

    private static void Execute(string command)
    {
        string[] words = command.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "tap":
                Tap(argument);
                break;
            case "enter":
                Trigger(argument, "OnTriggerEnter");
                break;
            case "exit":
                Trigger(argument, "OnTriggerExit");
                break;
            case "wait":
                Wait(argument);
                break;
            case "screen":
                Screen();
                break;
            default:
                Console.WriteLine("Unknown command '" + words[0] + "' (commands: tap NAME, enter NAME, exit NAME, "
                                  + "wait SECONDS, screen).");
                break;
        }
    }

    /// <summary>Pointer down and up on the object's handlers, then its Button's click.</summary>
    private static void Tap(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            return;
        }
        Button button = target.GetComponent<Button>();
        IPointerDownHandler[] downs = Own<IPointerDownHandler>(target);
        IPointerUpHandler[] ups = Own<IPointerUpHandler>(target);
        if (button == null && downs.Length == 0 && ups.Length == 0)
        {
            Console.WriteLine(name + " is not a button.");
            return;
        }
        var pointer = new PointerEventData();
        foreach (IPointerDownHandler handler in downs)
        {
            Safely(() => handler.OnPointerDown(pointer));
        }
        foreach (IPointerUpHandler handler in ups)
        {
            Safely(() => handler.OnPointerUp(pointer));
        }
        if (button != null)
        {
            if (button.interactable && button.enabled)
            {
                Safely(button.onClick.Invoke);
            }
            else
            {
                Console.WriteLine(name + " is not interactable.");
            }
        }
        Frame();
    }

    /// <summary>The player car enters or leaves the trigger, on both sides, as physics would report.</summary>
    private static void Trigger(string name, string message)
    {
        GameManager game = GameManager.Instance;
        GameCar car = game != null ? game.currentPlayerCar : null;
        if (car == null)
        {
            Console.WriteLine("There is no player car in this scene.");
            return;
        }
        GameObject target = Find(name);
        if (target == null)
        {
            return;
        }
        Engine.Trigger(car.gameObject, target, message);
        Frame();
    }

    private static void Wait(string argument)
    {
        bool number = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds);
        if (!number || seconds < 0f)
        {
            Console.WriteLine("wait takes a number of seconds, for example: wait 2");
            return;
        }
        int frames = (int)Math.Round(seconds / Step);
        for (int i = 0; i < frames; i++)
        {
            Frame();
            // A moment of real time a frame, so background work such as a download moves on.
            Thread.Sleep(1);
        }
    }

    /// <summary>Active, enabled Texts (NAME: text) and Buttons ([NAME] state), in hierarchy order.</summary>
    private static void Screen()
    {
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Show(root);
        }
    }

    private static void Show(Transform t)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            Console.WriteLine(t.name + ": " + (text.text ?? string.Empty).Replace("\n", " "));
        }
        Button button = t.GetComponent<Button>();
        if (button != null && button.enabled)
        {
            Console.WriteLine("[" + t.name + "] " + (button.interactable ? "interactable" : "disabled"));
        }
        foreach (Transform child in t)
        {
            Show(child);
        }
    }

    /// <summary>
    /// One frame. Scene loads happen at the end of a frame, so when this one loaded a scene the new
    /// scene's first frame (its Start) runs too, and the next command finds it started.
    /// </summary>
    private static void Frame()
    {
        int builds = Scenes.Builds;
        Engine.Frame(Step);
        if (Scenes.Builds != builds)
        {
            Engine.Frame(Step);
        }
    }

    private static GameObject Find(string name)
    {
        GameObject found = name.Length > 0 ? Engine.FindByName(name) : null;
        if (found == null)
        {
            Console.WriteLine("No active object named '" + name + "'.");
        }
        return found;
    }

    /// <summary>The components of this object (not its children) of type T.</summary>
    private static T[] Own<T>(GameObject go)
    {
        return go.GetComponentsInChildren<T>(true).Where(c => (c as Component).gameObject == go).ToArray();
    }

    /// <summary>A handler's exception is logged and kept, as the engine does for messages.</summary>
    private static void Safely(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Engine.Exceptions.Add(e);
            Debug.Log(e.ToString());
        }
    }
}
