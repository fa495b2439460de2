// The host's loop: frames, typed clicks, the stick, the text field and the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Play
{
    /// <summary>
    /// One simulated frame, 1/30 s. Wait and every typed command advance time in steps of this
    /// size.
    /// </summary>
    public const float Frame = 1f / 30;

    /// <summary>Registers the scenes, loads scene 0 and runs its first frame.</summary>
    public static void Boot()
    {
        Host.Reset();
        Scenes.Register();
        // Register has already filled Host.Scenes before Load asks for scene 0.
        Host.Load(0);
        Host.Step(Frame);
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames: wait 1 gives 30 steps, and wait 0.01 gives round(0.3) = 0 steps.
        // A wait under half a frame therefore does nothing. The loop also stops once a step sets
        // Host.quit.
        for (int i = (int)Math.Round(seconds / Frame); i > 0 && !Host.quit; i--) Host.Step(Frame);
    }

    public static IEnumerable<GameObject> All() { return Host.AllObjects(); }

    /// <summary>
    /// First object with exactly that name among everything All returns; null when none matches.
    /// </summary>
    public static GameObject Named(string name) { return All().FirstOrDefault(g => g.name == name); }

    /// <summary>Runs one typed command; a click, a typed text or the stick comes in one frame, after its Start calls, as the engine's input does.</summary>
    public static void Do(string line)
    {
        // The split keeps at most three words, so "type NameField two words" keeps "two words"
        // whole as words[2]. Repeated spaces are dropped.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing and take no frame.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // rest is everything after the first word, inner spaces kept. For "MainMenu.SetEnvironment
        // Winter" it is "Winter"; for "wait 2" it is "2".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return;
            case "screen": Console.Write(Screen()); return;
            // The check and the change both run inside the stepped frame. "show ChallengePanel" is
            // refused when the Challenges button is off or hidden. "show ColorEditor" is also
            // refused while EditorLocked is shown.
            case "show": case "hide": Host.Step(Frame, () => { if (!Refused(line.Trim())) Named(rest).SetActive(words[0] == "show"); }); return;
            // No Refused check here. A missing third word sets the field to empty text.
            case "type": Host.Step(Frame, () => Named(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty); return;
            case "axis":
                // Each axis command registers a fresh axis under that name, replacing the previous
                // one. Its value holds until the next axis command, and it is set before the step
                // rather than inside it.
                var axis = new CrossPlatformInputManager.VirtualAxis(words[1]);
                CrossPlatformInputManager.RegisterVirtualAxis(axis);
                axis.Update(float.Parse(words[2], CultureInfo.InvariantCulture));
                Host.Step(Frame);
                return;
            // Anything else is read as Type.Method with an optional argument.
            default: Host.Step(Frame, () => Click(words[0], rest)); return;
        }
    }

    /// <summary>Calls the public method on the first active component of that type, unless its buttons are off or hidden.</summary>
    static void Click(string target, string arg)
    {
        // "ChallengeEngine.GoToLevel" splits into a type name and a method name. Any other count
        // of dots is rejected.
        string[] parts = target.Split('.');
        if (parts.Length != 2) { Console.WriteLine("unknown command: " + target); return; }
        // The key is the full command with its argument, matching what Btn registered, e.g.
        // "ChallengeEngine.GoToLevel 3".
        if (Refused((target + " " + arg).Trim())) return;
        // Only objects active in the hierarchy are searched, matched by the class's short name.
        // The first hit in All's order wins.
        MonoBehaviour c = All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(b => b.GetType().Name == parts[0]);
        MethodInfo m = c?.GetType().GetMethod(parts[1]);
        if (m == null) { Console.WriteLine("nothing to click: " + target); return; }
        // A method with parameters gets exactly one argument. It is an int when the text parses,
        // as "3" does; otherwise it is the text itself, as with "Winter".
        object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { int.TryParse(arg, out int n) ? n : (object)arg };
        // Exceptions thrown inside the game method arrive wrapped in TargetInvocationException and
        // are only printed, so the command loop keeps running.
        try { m.Invoke(c, args); }
        catch (TargetInvocationException e) { Console.WriteLine("Exception: " + e.InnerException.Message); }
    }

    /// <summary>A command whose buttons are all off or hidden, or under a cover, takes no click.</summary>
    static bool Refused(string command)
    {
        // Refused when the command has wired buttons and none is live, interactable and active in
        // the hierarchy. The message names the most recently wired button. Wired is checked before
        // Covers.
        if (Scenes.Wired.TryGetValue(command, out List<Button> buttons) && !buttons.Any(b => b && b.interactable && b.gameObject.activeInHierarchy))
            Console.WriteLine("button off: " + buttons[buttons.Count - 1].name);
        else if (Scenes.Covers.TryGetValue(command, out GameObject cover) && cover && cover.activeInHierarchy)
            Console.WriteLine("covered by " + cover.name);
        else return false;
        return true;
    }

    /// <summary>The scene, what the UI shows, the tagged objects elsewhere and the music playing.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder("scene " + Application.loadedLevel + "\n");
        GameObject ui = GameObject.Find("UI");
        if (ui) Show(sb, ui, 0);
        // Lists only tagged, active objects outside the UI tree. When no UI object exists, ui is
        // null and every tagged active object is listed.
        foreach (GameObject g in All().Where(g => g.activeInHierarchy && g.tag != "Untagged" && g.transform.root.gameObject != ui))
        {
            // One line per object, e.g. "Player Head at 0.0 -8.0"; y is left out.
            sb.Append(string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0.0} {3:0.0}", g.tag, g.name, g.transform.position.x, g.transform.position.z));
            Renderer look = g.GetComponent<Renderer>();
            // Prints the texture name when one is set, otherwise the material colour.
            if (look) sb.Append(" " + (look.material.mainTexture?.name ?? look.material.color.ToString()));
            sb.AppendLine();
        }
        GameObject settings = GameObject.Find("Settings");
        // Lists the AudioSources under Settings that are playing and whose names start with msc.
        // Among Sounds those are msc_menu and msc_game.
        if (settings) sb.AppendLine("playing: " + string.Join(" ", All().Where(g => g.transform.root.gameObject == settings).Select(g => g.GetComponent<AudioSource>()).Where(a => a && a.isPlaying && a.name.StartsWith("msc")).Select(a => a.name)));
        return sb.ToString();
    }

    static void Show(StringBuilder sb, GameObject g, int depth)
    {
        // Two spaces of indent for each level below the UI root.
        sb.Append(new string(' ', depth * 2)).Append(g.name);
        Text text = g.GetComponent<Text>();
        if (text) sb.Append(": ").Append(text.text.Replace("\n", " "));
        // Colours are printed only when not white in r, g or b; alpha is not compared.
        if (text && (text.color.r != 1 || text.color.g != 1 || text.color.b != 1)) sb.Append(" (" + text.color + ")");
        Image image = g.GetComponent<Image>();
        if (image && (image.color.r != 1 || image.color.g != 1 || image.color.b != 1)) sb.Append(" (" + image.color + ")");
        InputField field = g.GetComponent<InputField>();
        if (field) sb.Append(" [" + field.text + "]");
        Button button = g.GetComponent<Button>();
        if (button && !button.interactable) sb.Append(" [off]");
        Outline outline = g.GetComponent<Outline>();
        if (outline && outline.enabled) sb.Append(" [outlined]");
        sb.AppendLine();
        // A child whose own active flag is off is skipped along with its whole subtree.
        for (int i = 0; i < g.transform.childCount; i++)
            if (g.transform.GetChild(i).gameObject.activeSelf) Show(sb, g.transform.GetChild(i).gameObject, depth + 1);
    }
}
