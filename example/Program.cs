// The start: does the engine's part and no more. It registers the game's scenes on the engine
// stand-in, loads MainMenu and plays commands read from standard input, one a line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SA1;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : System.IO.Directory.GetCurrentDirectory();
        // Unity's persistentDataPath always exists.
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        EngineHost.quiet = true;
        Scenes.RegisterAll();
        EngineHost.LoadScene("MainMenu");
        Print();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "frames":
                    EngineHost.SetKeys(words.Skip(2).Select(key => Enum.Parse<KeyCode>(key)).ToArray());
                    EngineHost.RunFrames(int.Parse(words[1]));
                    EngineHost.SetKeys();
                    break;
                case "tap":
                    EngineHost.touchCount = 1;
                    EngineHost.RunFrame();
                    EngineHost.touchCount = 0;
                    break;
                case "press":
                    Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                    EngineHost.RunFrame();
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("commands: frames N [KeyCode ...], tap, press OBJECT METHOD [ARG], quit");
                    continue;
            }
            Print();
        }
    }

    /// <summary>
    /// Does what a UI button's onClick does: calls the method on the named object, its children or
    /// its parents (where a button's target is), unless the button is off or the scene's touches are
    /// not enabled yet. False when nothing answers.
    /// </summary>
    public static bool Press(string objectName, string methodName, object argument = null)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null)
        {
            Console.WriteLine("no object " + objectName);
            return false;
        }
        Button button = target.GetComponent<Button>();
        GraphicRaycaster raycaster = UnityEngine.Object.FindObjectOfType<GraphicRaycaster>();
        if ((button != null && (!button.enabled || !button.interactable)) || (raycaster != null && !raycaster.enabled))
        {
            Console.WriteLine("the button does not answer");
            return false;
        }
        foreach (MonoBehaviour script in target.GetComponentsInChildren<MonoBehaviour>().Concat(target.GetComponentsInParent<MonoBehaviour>()))
        {
            MethodInfo method = script.GetType().GetMethod(methodName);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = parameters.Length == 0 ? null
                    : new object[] { Convert.ChangeType(argument, parameters[0].ParameterType) };
                method.Invoke(script, values);
                return true;
            }
        }
        Console.WriteLine("no method " + methodName + " on " + objectName);
        return false;
    }

    /// <summary>
    /// What the player sees: the scene, the player, the lives, the shown layers and the coins.
    /// </summary>
    static void Print()
    {
        string text = "scene " + SceneManager.GetActiveScene().name;
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            Vector3 p = player.transform.position;
            text += string.Format(" | player ({0:0.00}, {1:0.00})", p.x, p.y);
        }
        if (GameState.instance != null && GameState.instance.currentSlot != null)
        {
            text += " | lives " + GameState.instance.currentSlot.lives;
        }
        int coins = UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Coin(Clone)");
        if (coins > 0)
        {
            text += " | coins " + coins;
        }
        string shown = string.Join(", ", Scenes.layers.Where(layer => layer != null && layer.activeInHierarchy).Select(layer => layer.name));
        if (shown.Length > 0)
        {
            text += " | shown: " + shown;
        }
        Console.WriteLine(text);
    }
}
