using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine would: registers the scenes, loads scene 0 and runs the frame
/// loop. `-- N` opens scene N after the boot instead of the farm. Each line on standard input is
/// input: click NAME, click X Y, touch X Y, key escape, wait SECONDS, quit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadSceneAsync(Scenes.Boot);
        Engine.Frame();
        if (args.Length > 0)
        {
            SceneManager.LoadSceneAsync(int.Parse(args[0]));
        }
        Engine.Frame();
        int logged = Print(0);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try
            {
                Do(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line + " (click NAME | click X Y | touch X Y | key escape | wait SECONDS | quit)");
            }
            logged = Print(logged);
        }
    }

    static void Do(string[] words)
    {
        switch (words[0])
        {
            case "click" when words.Length == 3:
                Input.Click(new Vector2(Number(words[1]), Number(words[2])));
                Engine.Frame();
                break;
            case "click":
                GameObject target = Engine.Find(words[1]) ?? throw new ArgumentException("no active object " + words[1]);
                Input.Click(target.transform.position);
                Engine.Frame();
                break;
            case "touch":
                Input.Touch(new Vector2(Number(words[1]), Number(words[2])));
                Engine.Frame();
                break;
            case "key" when words[1] == "escape":
                Input.PressKey(KeyCode.Escape);
                Engine.Frame();
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            default:
                throw new ArgumentException(words[0]);
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // The active scene, what the game logged since the last print, and what the screen says: the
    // texts of the active TextMeshProUGUI objects whose windows show.
    static int Print(int logged)
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
        foreach (string entry in Engine.Log.Skip(logged))
        {
            Console.WriteLine("log: " + entry);
        }
        foreach (GameObject go in Engine.ActiveObjects())
        {
            TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
            if (text != null && text.text != "" && Shows(go))
            {
                Console.WriteLine("text " + go.name + ": " + text.text);
            }
        }
        return Engine.Log.Count;
    }

    static bool Shows(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha == 0) return false;
        }
        return true;
    }
}
