// The engine's part, second half: starts as a player build does, runs the frame loop at 60 frames a
// second, feeds touches and button clicks from commands on standard input, and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    public const string USAGE = "commands: tap | drag DX | wait S | click NAME | slide V | background | resume | show | quit";

    public static void Main()
    {
        Open();
        string line;
        // Reads commands until standard input ends or a trimmed line reads quit; an empty result
        // prints nothing.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
    }

    /// <summary>Registers the build scenes and loads scene 0, whose Preload opens the Game scene.</summary>
    public static void Open()
    {
        Scenes.Register();
        EngineHost.Start();
        // Runs a tenth of a second of frames, about six at 60 a second, so the scene loading has
        // frames to run in before the first command.
        EngineHost.Run(0.1f);
    }

    public static string Execute(string line)
    {
        // Splits into at most two parts, the command and the rest, so a button name after click
        // keeps its inner spaces.
        var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        float number = 0;
        // Parses with the invariant culture, so 2.5 reads the same in any locale; number stays 0
        // when there is no valid argument.
        bool hasNumber = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "tap":
                Touch(Center(), TouchPhase.Began, 1);
                Touch(Center(), TouchPhase.Ended, 1);
                break;
            case "drag" when hasNumber:
                Touch(Center(), TouchPhase.Began, 1);
                // For drag 300, the finger goes down at the centre and moves in 30 steps of 10
                // pixels up to +300. It then lifts there, one frame per touch and 32 frames in
                // all.
                for (int i = 1; i <= 30; i++) Touch(Center() + new Vector2(number * i / 30, 0), TouchPhase.Moved, 1);
                Touch(Center() + new Vector2(number, 0), TouchPhase.Ended, 1);
                break;
            // A missing or negative time falls through to default and prints the usage.
            case "wait" when hasNumber && number >= 0:
                EngineHost.Run(number);
                break;
            case "click" when words.Length > 1:
                return Click(words[1].Trim());
            case "slide" when hasNumber:
                UnityEngine.Object.FindObjectOfType<SensitivitySlider>().OnSensitivityChanged(number);
                EngineHost.Frame();
                break;
            case "background":
            case "resume":
                EngineHost.Pause(words[0] == "background");
                EngineHost.Frame();
                break;
            case "show":
                return Show();
            default:
                return USAGE;
        }
        return "";
    }

    /// <summary>
    /// Centre in pixels; a 1080 by 1920 screen gives (540, 960).
    /// </summary>
    static Vector2 Center() { return new Vector2(Screen.width / 2f, Screen.height / 2f); }

    static void Touch(Vector2 position, TouchPhase phase, int frames)
    {
        // The touch is held only for the frames run here, then cleared by passing null.
        EngineHost.Touch(position, phase);
        for (int i = 0; i < frames; i++) EngineHost.Frame();
        EngineHost.Touch(null);
    }

    /// <summary>Presses the named button as a finger would: only an active, shown and interactable one.</summary>
    public static string Click(string name)
    {
        // Includes inactive buttons, so a button that exists but cannot be pressed gets a reason
        // instead of no such button.
        var all = Canvas().GetComponentsInChildren<Button>(true).Where(b => b.name == name).ToList();
        // Among buttons with the same name, an active and shown one wins; otherwise the first is
        // taken, only to report why it fails.
        var button = all.FirstOrDefault(b => b.gameObject.activeInHierarchy && Shown(b.transform)) ?? all.FirstOrDefault();
        // The first failing check gives the reason, in this order: missing, inactive, hidden, not
        // interactable.
        string why = button == null ? "no such button" : !button.gameObject.activeInHierarchy ? "not active"
            : !Shown(button.transform) ? "hidden" : !button.interactable ? "not interactable" : null;
        if (why != null) return "cannot click " + name + ": " + why;
        button.onClick.Invoke();
        EngineHost.Frame();
        return "";
    }

    /// <summary>
    /// The canvas is the parent of the MoneyDisplayer, which Scenes places directly under it;
    /// moving that object changes what Show and Click search.
    /// </summary>
    static Transform Canvas() { return GameObject.FindObjectOfType<MoneyDisplayer>().transform.parent; }

    /// <summary>
    /// Hidden when any CanvasGroup on the transform or on an ancestor has alpha at or below zero.
    /// </summary>
    static bool Shown(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0) return false;
        }
        return true;
    }

    /// <summary>Every text and button on the canvas that is active and shown, then the world.</summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        Describe(Canvas(), 0, screen);
        foreach (var drawn in GUI.DrawnThisFrame) screen.AppendLine("gui " + drawn);
        var player = Player.Instance;
        var body = player.GetComponent<Rigidbody>();
        screen.AppendFormat(CultureInfo.InvariantCulture, "world: distance {0:0.0}, speed {1:0.0}, {2}, {3}, score {4}, sections {5}",
            player.GetDistanceTraveled(), body.velocity.magnitude, player.Alive ? "alive" : "dead", player.Playing ? "playing" : "waiting",
            ScoreManager.Instance.CurrentScore.ToShortString(), Sections());
        return screen.ToString();
    }

    static string Sections()
    {
        var list = UnityEngine.Object.FindObjectsOfType<TerrainLevel>().OrderBy(t => t.TerrainIndex);
        return string.Join(" ", list.Select(t => string.Format(CultureInfo.InvariantCulture, "{0}#{1}@{2:0}x{3:0.0}", t.name.Replace("(Clone)", ""), t.TerrainIndex, t.transform.position.z, t.transform.localScale.x)));
    }

    static void Describe(Transform t, int depth, StringBuilder screen)
    {
        // An inactive object, or one whose CanvasGroup alpha is at or below zero, is skipped
        // together with its whole subtree.
        if (!t.gameObject.activeInHierarchy || (t.GetComponent<CanvasGroup>() != null && t.GetComponent<CanvasGroup>().alpha <= 0)) return;
        var text = t.GetComponent<TMP_Text>();
        var button = t.GetComponent<Button>();
        // A button prints in brackets even if it also has text; a text prints only when it is
        // enabled and not empty.
        if (button != null) screen.Append(' ', depth * 2).AppendLine("[" + t.name + "]" + (button.interactable ? "" : " (disabled)"));
        else if (text != null && text.enabled && text.text.Length > 0) screen.Append(' ', depth * 2).AppendLine(t.name + ": " + text.text);
        // Children are indented one level deeper under any node with a Button or TMP_Text, even an
        // empty text that printed nothing.
        foreach (Transform child in t) Describe(child, button != null || text != null ? depth + 1 : depth, screen);
    }
}
