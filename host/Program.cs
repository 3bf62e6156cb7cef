/*
 * Runs a scene headless and plays it from text. Main sets the culture, registers the scenes, loads
 * the scene named by the first argument and then hands each standard-input line to Command until
 * the input ends or Engine.Ended is set. Command splits a line into words. It then presses or
 * releases keys, places the mouse, runs timed frames, calls a component method by reflection or
 * prints the active objects. Format, argument and index errors thrown by a line are caught in Main
 * and printed, so one bad line does not end the session.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads a scene (build index 0 unless one is named) and plays it from commands typed
/// on standard input, one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // With invariant culture, float.Parse reads "0.5" and the "0.00" formats in Show write a
        // dot on any machine; under a comma-decimal locale "0.5" would not parse as a half.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.OnLoad = name => Console.WriteLine($"loaded {name}");
        try
        {
            // With no argument the menu scene loads. An unknown name makes the engine's scene
            // lookup give index -1, and the list then throws ArgumentOutOfRangeException, which is
            // caught below.
            Engine.Load(args.Length > 0 ? args[0] : "Main_Menu");
        }
        catch (ArgumentOutOfRangeException)
        {
            Console.WriteLine("scenes are Main_Menu, Entry_cutscene, lvl_1, Boss_fight and PixelArtTopDown_Basic");
            return;
        }
        string line;
        // Ended is tested before each read, so the line after a quit is never consumed.
        while (!Engine.Ended && (line = Console.ReadLine()) != null)
        {
            try
            {
                // RemoveEmptyEntries drops repeated and trailing spaces. A command missing its
                // argument throws IndexOutOfRangeException at words[1], which is reported like a
                // parse error.
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"bad line '{line}': {e.Message}");
            }
        }
    }

    static void Command(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            // A blank line gives no words, so FirstOrDefault yields null and nothing happens.
            case null:
                break;
            case "down":
                Input.Press(Key(words[1]));
                break;
            case "up":
                Input.Release(Key(words[1]));
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                break;
            case "wait":
                Engine.Run(float.Parse(words[1]));
                break;
            case "call":
                Call(words[1]);
                break;
            case "show":
                Show();
                break;
            default:
                throw new ArgumentException("commands are down, up, mouse, wait, call and show");
        }
    }

    /// <summary>
    /// Names match KeyCode members case-insensitively. Enum.TryParse would also take a number such
    /// as "32", so a leading digit is refused, and IsDefined refuses values with no member. The
    /// error message lists every member name after the first.
    /// </summary>
    static KeyCode Key(string name) => Enum.TryParse(name, true, out KeyCode key) && Enum.IsDefined(key) && !char.IsDigit(name[0])
        ? key
        : throw new ArgumentException($"keys are {string.Join(", ", Enum.GetNames<KeyCode>().Skip(1))}");

    // What a UI button or a timeline signal does: the first component of the scene, active or not, with that method.
    static void Call(string method)
    {
        // This searches every object in scene order, inactive ones included, and only the methods
        // each component type declares itself, public and parameterless. The first match wins, so
        // when two components share a method name only the earlier one is called.
        var target = Engine.Objects.SelectMany(o => o.GetComponents<Component>())
            .Select(c => (c, m: c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes)))
            .FirstOrDefault(t => t.m != null);
        if (target.m == null)
            throw new ArgumentException($"no component of the scene has a method {method}");
        try
        {
            // Reflection wraps the called method's own exception. Printing the inner one to
            // standard error keeps the session going.
            target.m.Invoke(target.c, null);
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
        }
    }

    static void Show()
    {
        Console.WriteLine($"{SceneManager.GetActiveScene().name} at {Time.time:0.00} s");
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var path = go.name;
            // Parent names are prepended one at a time, so a timer under HUD prints as HUD/timer.
            for (var t = go.transform.parent; t != null; t = t.parent)
                path = t.gameObject.name + "/" + path;
            var p = go.transform.position;
            var seen = $"  {path} ({p.x:0.00}, {p.y:0.00})";
            var sr = go.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                seen += $" sprite {sr.sprite?.name}";
                var c = sr.color;
                // Opaque white is left out, so a colour shows only once something has tinted or
                // faded the sprite.
                if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1)
                    seen += $" colour ({c.r:0.00}, {c.g:0.00}, {c.b:0.00}, {c.a:0.00})";
                if (sr.sortingLayerName != "Default")
                    seen += $" sorting layer {sr.sortingLayerName}";
            }
            if (go.layer != 0)
                seen += $" layer {go.layer}";
            if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
                seen += $" text \"{text.text}\"";
            if (go.GetComponent<Slider>() is Slider slider)
                seen += $" slider {slider.value:0.##}/{slider.maxValue:0.##}";
            // An animator is printed only when it holds at least one value.
            if (go.GetComponent<Animator>() is Animator anim && anim.values.Count > 0)
                seen += " animator " + string.Join(", ", anim.values.Select(v => $"{v.Key}={v.Value}"));
            Console.WriteLine(seen);
        }
    }
}
