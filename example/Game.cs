/*
 * Drives the game from a console: Main reads one command per line and prints what Run returns,
 * until quit is typed, input ends or EngineHost asks to quit. Start builds the scene table and
 * loads Menu. Game time passes only through EngineHost.Step, which wait, tap and key call in steps
 * of FrameTime. Commands name objects by a slash path that Find resolves, and send and set reuse
 * it to pick their target before acting on it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: it loads "Menu", steps frames at a fixed rate and runs typed commands.
/// </summary>
public static class Game
{
    /// <summary>
    /// Seconds per step, so 50 steps make one second of game time.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static void Main(string[] args)
    {
        // With no argument, the data path is "save".
        Start(args.Length > 0 ? args[0] : "save");
        string line;
        // EngineHost.quitRequested is checked before each read, and the word quit may have spaces
        // around it.
        while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Run(line));
    }

    /// <summary>
    /// Starts anew with the scenes built, PlayerPrefs kept in dataPath, and "Menu" loaded.
    /// </summary>
    public static void Start(string dataPath)
    {
        // The scene builders are registered first so that "Menu" and every level name can be
        // loaded by name.
        Scenes.Register();
        EngineHost.Reset();
        EngineHost.dataPath = dataPath;
        EngineHost.Load("Menu");
    }

    public static void Wait(float seconds)
    {
        // The step count is rounded: wait 1 gives 50 steps, wait 0.015 gives one (0.75 rounds up),
        // and wait 0.009 or any negative time gives none. A quit request stops the loop between
        // steps.
        for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0 && !EngineHost.quitRequested; frame--)
            EngineHost.Step(FrameTime);
    }

    /// <summary>
    /// An object by its path from the scene root down, inactive ones too.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Splitting into at most two parts keeps the rest of the path, slashes included, for
        // Transform.Find: "Menu/OptionsCanvas/Back" gives the root "Menu" and the rest
        // "OptionsCanvas/Back".
        string[] parts = path.Split(new[] { '/' }, 2);
        // When several roots share the name, the first one wins.
        GameObject root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(gameObject => gameObject.name == parts[0]);
        if (root == null || parts.Length == 1) return root;
        Transform found = root.transform.Find(parts[1]);
        return found == null ? null : found.gameObject;
    }

    public static string Run(string line)
    {
        // Words are split on single spaces, and rest joins them again, so a path keeps names with
        // spaces such as "Soldier 0".
        string[] words = line.Trim().Split(' ');
        string rest = string.Join(" ", words.Skip(1));
        // The target is looked up for every command, though only click, destroy and show use it; a
        // failed lookup just gives null.
        GameObject target = Find(rest);
        try {
            switch (words[0]) {
                case "wait":
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    // Replies with the active scene's name, Time.time to two decimals and the time
                    // scale.
                    return string.Format(CultureInfo.InvariantCulture, "{0} at {1:F2} s, time scale {2}", SceneManager.GetActiveScene().name, Time.time, Time.timeScale);
                case "tap":
                    // tap takes screen x and y. One step follows so that scripts reading the press
                    // in Update, as Formation does with GetMouseButtonDown, see it in that frame.
                    Input.PressMouse(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0));
                    EngineHost.Step(FrameTime);
                    return "tapped " + rest;
                case "key":
                    // The name must match a KeyCode member, such as Space; an unknown name throws
                    // ArgumentException, which is reported below.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                    EngineHost.Step(FrameTime);
                    return "pressed " + rest;
                case "click":
                    return target == null ? "no object at " + rest : EventSystem.Click(target) ? "clicked " + rest : rest + " is not clickable";
                case "destroy":
                    if (target == null) return "no object at " + rest;
                    UnityEngine.Object.Destroy(target);
                    return "destroyed " + rest;
                case "show":
                    return target == null ? "no object at " + rest : Show(target.transform, "");
                case "send":
                    return Send(words);
                case "set":
                    return Set(words);
            }
            return "unknown command: " + line;
        } catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
            return "cannot run '" + line + "': " + e.Message;
        }
    }

    // send PATH METHOD [ARG]: the path is the shortest start of the words that names an object;
    // ARG is an object's path, a number or a text.
    static string Send(string[] words)
    {
        // i is the index of the method word, and paths are tried from one word up. For "send
        // Level/World/Players/PlayerFormation/Soldiers/Soldier 0 Die", the path ending in
        // "Soldier" is tried first; if nothing bears that name, the path ending in "Soldier 0" is
        // used with the method Die.
        for (int i = 2; i < words.Length; i++) {
            GameObject target = Find(string.Join(" ", words.Skip(1).Take(i - 1)));
            if (target == null) continue;
            string argument = string.Join(" ", words.Skip(i + 1));
            GameObject argumentObject = argument == "" ? null : Find(argument);
            double number;
            // The argument is read as an object path first, then as a double, and otherwise kept
            // as text; with no argument, null is sent.
            object value = argument == "" ? null : argumentObject != null ? argumentObject
                : double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : argument;
            target.SendMessage(words[i], value);
            return "sent " + words[i] + " to " + target.name;
        }
        return "no object at " + string.Join(" ", words.Skip(1));
    }

    // set PATH COMPONENT MEMBER VALUE, as an edit in the inspector: OnValidate follows.
    static string Set(string[] words)
    {
        // Only the last three words have fixed places, so the path may hold spaces but the value
        // may not.
        string path = string.Join(" ", words.Skip(1).Take(words.Length - 4));
        GameObject target = Find(path);
        if (target == null) return "no object at " + path;
        // Components are matched by short type name, and the first one of that type on the object
        // is changed.
        Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == words[words.Length - 3]);
        if (component == null) return path + " has no " + words[words.Length - 3];
        Scenes.Set(component, words[words.Length - 2], words[words.Length - 1]);
        // OnValidate is called by name, only on behaviours, after the value is in place.
        if (component is MonoBehaviour behaviour) EngineHost.Call(behaviour, "OnValidate");
        return "set " + words[words.Length - 3] + "." + words[words.Length - 2] + " of " + path;
    }

    /// <summary>
    /// Prints one line per object, with children indented two more spaces at each level. Position
    /// and rotation are world values, and scale is local.
    /// </summary>
    static string Show(Transform transform, string indent)
    {
        GameObject gameObject = transform.gameObject;
        StringBuilder text = new StringBuilder(string.Format("{0}{1} active={2} position={3} rotation={4} scale={5}",
            indent, gameObject.name, gameObject.activeSelf, transform.position, transform.rotation.eulerAngles, transform.localScale));
        // Only Text, Image, Selectable and Canvas add details; other components are not listed.
        foreach (Component component in gameObject.GetComponents<Component>()) {
            if (component is Text label) text.Append(" text=\"" + label.text + "\"");
            if (component is Image image) text.AppendFormat(" image(fill={0:F2}, color={1}, enabled={2})", image.fillAmount, image.color, image.enabled);
            if (component is Selectable selectable) text.Append(" interactable=" + selectable.interactable);
            if (component is Canvas canvas) text.Append(" canvas enabled=" + canvas.enabled);
        }
        foreach (Transform child in transform) text.Append("\n" + Show(child, indent + "  "));
        return text.ToString();
    }
}
