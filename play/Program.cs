/*
 * The start: what the Unity player did. It registers the two scenes, loads the first, runs the
 * frames until the main screen is up, then reads commands, one a line (help lists them). The end
 * of the input quits, as quit does.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Help = @"Commands:
  frames N             run N frames (60 a second of game time)
  show [PATH]          the active objects under PATH (all when none), with their texts and states
                       (what a tap can hit shows the pixel to tap, the object at PATH its pixel)
  click PATH           click a button (or whatever takes the pointer there)
  hold PATH N          press PATH for N frames, then release, which clicks it
  toggle PATH          turn a toggle on
  tap X Y              tap the screen at pixel X Y (0 0 is the lower left): the finger is down
                       one frame and lifts in the next
  key K                press key K for one frame
  pause, resume        the app goes to the background, or comes back
  quit                 go to the background, as a phone does, then end
  help                 this list";

    public static int Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Scenes.Register();
        Start();
        Console.WriteLine("Main screen is up. Type help for the commands.");
        string line;
        while (!Player.Quitting && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        if (!Player.Quitting)
        {
            Run("quit");
        }
        return 0;
    }

    /// <summary>
    /// Loads the first scene and runs the frames until the main screen has been up for a second.
    /// </summary>
    public static void Start()
    {
        SceneManager.LoadScene(Scenes.Loading);
        for (int i = 0; i < 6000 && GameController._instance == null; i++)
        {
            Player.Frame();
        }
        Player.Frames(60);
    }

    public static void Run(string line)
    {
        // A path may hold spaces: show, click and toggle take the rest of the line, and hold all
        // but its last word.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : null;
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "frames":
                Player.Frames(int.Parse(words[1]));
                break;
            case "show":
                Console.Write(Show(rest));
                break;
            case "click":
                EventSystem.Click(Find(rest));
                Player.Frame();
                break;
            case "hold":
                GameObject held = Find(rest.Substring(0, rest.LastIndexOf(' ')));
                EventSystem.Down(held);
                Player.Frames(int.Parse(words[words.Length - 1]));
                EventSystem.Up(held);
                Player.Frame();
                break;
            case "toggle":
                Toggle toggle = Find(rest).GetComponent<Toggle>();
                if (!toggle.isOn)
                {
                    EventSystem.Click(toggle.gameObject);
                }
                Player.Frame();
                break;
            case "tap":
                Input.Tap(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                Player.Frames(2);
                break;
            case "key":
                Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Player.Frame();
                break;
            case "pause":
                Player.Pause(true);
                break;
            case "resume":
                Player.Pause(false);
                break;
            case "quit":
                Player.Pause(true);
                Application.Quit();
                break;
            case "help":
                Console.WriteLine(Help);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0] + " (help lists them)");
                break;
        }
    }

    /// <summary>
    /// The active object at a path from a root; NAME[i] picks the i-th (from 0) active child of
    /// that name, as show numbers them.
    /// </summary>
    static GameObject Find(string path)
    {
        Transform at = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            int open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]"))
            {
                name = part.Substring(0, open);
                index = int.Parse(part.Substring(open + 1, part.Length - open - 2));
            }
            var candidates = at == null ? SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.transform) : at.Cast<Transform>();
            at = candidates.Where(t => t.name == name && t.gameObject.activeInHierarchy).ElementAtOrDefault(index);
            if (at == null)
            {
                throw new ArgumentException("no active object at " + path);
            }
        }
        return at.gameObject;
    }

    /// <summary>
    /// The active objects under a path, one a line with their full path, texts and states; the
    /// object at the path also shows its pixel on the screen.
    /// </summary>
    public static string Show(string path)
    {
        var sb = new StringBuilder();
        var roots = path == null ? SceneManager.GetActiveScene().GetRootGameObjects() : new[] { Find(path) };
        foreach (GameObject root in roots)
        {
            Show(root.transform, Path(root.transform), sb, path != null);
        }
        return sb.ToString();
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static void Show(Transform t, string path, StringBuilder sb, bool pixel = false)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        sb.Append(path);
        foreach (Component c in t.GetComponents<Component>())
        {
            string state = State(c);
            if (state != null)
            {
                sb.Append("  ").Append(state);
            }
        }
        if (pixel)
        {
            sb.Append("  ").Append(Pixel("pixel", t.position));
        }
        sb.AppendLine();
        var seen = new System.Collections.Generic.Dictionary<string, int>();
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            int count;
            seen.TryGetValue(child.name, out count);
            seen[child.name] = count + 1;
            bool repeated = t.Cast<Transform>().Count(c => c.name == child.name && c.gameObject.activeSelf) > 1;
            Show(child, path + "/" + child.name + (repeated ? "[" + count + "]" : ""), sb);
        }
    }

    static string State(Component c)
    {
        switch (c)
        {
            case Text text: return "\"" + text.text.Replace("\n", "\\n") + "\"";
            case TextMeshPro tmp: return "\"" + tmp.text + "\"";
            case Button button: return button.interactable ? "[button]" : "[button, disabled]";
            case Toggle toggle: return toggle.isOn ? "[toggle on]" : "[toggle off]";
            case Slider slider: return "[slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]";
            case Image image when image.type == Image.Type.Filled: return "[fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + "]";
            // What a tap can hit, with the pixel to tap.
            case Collider2D collider when collider.enabled && !collider.isTrigger && collider.gameObject.layer == 10: return Pixel("tap", collider.transform.position);
            default: return null;
        }
    }

    /// <summary>
    /// Where a world position shows on the screen, in pixels from the lower left.
    /// </summary>
    static string Pixel(string label, Vector3 world)
    {
        Vector3 pixel = Camera.main.WorldToScreenPoint(world);
        return FormattableString.Invariant($"[{label} {pixel.x:0} {pixel.y:0}]");
    }
}
