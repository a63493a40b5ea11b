using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine would: registers the scenes, loads scene 0 and runs the frame
/// loop. `-- N` opens scene N after the boot instead of the farm. Each line on standard input is
/// input: click NAME, click X Y, touch X Y, move NAME X Y, key escape, wait SECONDS, look, quit.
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
                Console.WriteLine("? " + line + " (click NAME | click X Y | touch X Y | move NAME X Y | key escape | wait SECONDS | look | quit)");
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
                Input.Click(Named(words[1]).transform.position);
                Engine.Frame();
                break;
            case "touch":
                Input.Touch(new Vector2(Number(words[1]), Number(words[2])));
                Engine.Frame();
                break;
            // As a drag in the editor's scene view: the object is put there, and play goes on.
            case "move":
                Named(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]));
                Engine.Frame();
                break;
            case "look":
                Look();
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

    static GameObject Named(string name)
    {
        return Engine.Find(name) ?? throw new ArgumentException("no active object " + name);
    }

    // What the world shows: each active object that shows, its position, its sprite and its
    // animation state.
    static void Look()
    {
        foreach (GameObject go in Engine.ActiveObjects().Where(Shows))
        {
            string line = "see " + go.name + " at " + (Vector2)go.transform.position;
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.sprite) line += ", sprite " + renderer.sprite.name;
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && animator.state != null) line += ", playing " + animator.state;
            Console.WriteLine(line);
        }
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
