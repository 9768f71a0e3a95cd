/*
 * Drives the game from typed text: Main starts the engine through Start, then hands each input
 * line to Run until Engine.quit is set, input ends or the line is quit. Run splits a line into a
 * command word and its arguments and acts on the loaded scene: it clicks a button's handler, holds
 * a key, sends trigger messages to the bus or a walker, or sets the wheels' ground or the bus
 * speed. It then prints one line saying what it did or why it could not. Frames advances time in
 * fixed frames and plays the extra frame each scene load needs, so a command sees its effect. Show
 * and Inspect print the active object tree and a component's public state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part: loads the first scene, then plays a player's typed commands, one a line.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        // The first argument, if any, is the PlayerPrefs file; without one the prefs live in
        // memory and are lost on exit.
        Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Run(line);
    }

    /// <summary>
    /// A fresh start at "Main Menu", with PlayerPrefs kept in prefsFile, or in memory when null.
    /// </summary>
    public static void Start(string prefsFile)
    {
        // Prefs are opened before the first scene loads, so its scripts read saved values from the
        // start.
        PlayerPrefs.Open(prefsFile);
        // Time scale, volume, quit and the key sets are static and outlive a run, so a repeated
        // Start must reset them; otherwise a pause or mute carries into the next game.
        Time.timeScale = 1;
        AudioListener.volume = 1;
        Engine.quit = false;
        Engine.keys.Clear();
        Engine.pressed.Clear();
        // Registering must come before Load(0), which picks the scene by its index in
        // Engine.scenes.
        Scenes.Register();
        Engine.Load(0);
        // No counted frames run here, only the frame owed to the scene load, so "Main Menu" has
        // had its first frame before any command.
        Frames(0);
    }

    /// <summary>
    /// Runs count frames, and one more after each scene load, so that a new scene is seen after its
    /// first frame.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.quit; i++)
            Engine.Frame();
        // A while loop, not one extra frame, because a frame can load another scene and set loaded
        // again. The flag is cleared before each frame so that a load during it is caught. A chain
        // of loads such as Loading into MainScene thus finishes inside one command.
        while (Engine.loaded && !Engine.quit)
        {
            Engine.loaded = false;
            Engine.Frame();
        }
    }

    public static void Run(string line)
    {
        // Repeated spaces are dropped, and rest rejoins the arguments with single spaces, so
        // "click  Rate now" still finds the button "Rate now".
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string rest = string.Join(" ", words.Skip(1));
        // Null when no BusController is found; every bus command checks this and prints "no active
        // bus".
        var bus = Object.FindObjectOfType(typeof(BusController)) as BusController;
        float number = 0;
        // The last word is parsed with the invariant culture, so "0.5" reads as one half under any
        // locale; commands that need a number check isNumber.
        bool isNumber = float.TryParse(words.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        switch (words[0])
        {
            case "click":
                // The search covers every object, hidden ones included, so a hidden button is
                // reported as hidden rather than missing; with repeated names the first one wins.
                var button = Engine.objects.FirstOrDefault(o => o.name == rest && o.GetComponent<Button>() != null);
                if (button == null)
                    Console.WriteLine("no button " + rest);
                else if (!button.activeInHierarchy)
                    Console.WriteLine(rest + " is hidden");
                else
                {
                    Console.WriteLine("clicked " + rest);
                    try
                    {
                        // A handler's exception goes to Engine.Report and the run goes on, and the
                        // frame after the click still runs.
                        button.GetComponent<Button>().onClick();
                    }
                    catch (Exception e)
                    {
                        Engine.Report(e);
                    }
                    Frames(1);
                }
                break;
            case "key":
                // The key is matched by its KeyCode enum name, with case significant.
                if (!Enum.TryParse(rest, out KeyCode key))
                {
                    Console.WriteLine("no key " + rest);
                    break;
                }
                Console.WriteLine("held " + key);
                // The key goes into keys, which is cleared right after the one frame, so it is
                // held for exactly that frame; pressed is left for the engine to clear.
                Engine.keys.Add(key);
                Engine.pressed.Add(key);
                Frames(1);
                Engine.keys.Clear();
                break;
            case "wait":
                if (!isNumber || words.Length != 2)
                {
                    Console.WriteLine("wait takes seconds");
                    break;
                }
                Console.WriteLine("waited " + rest + " s");
                // Each frame is 0.02 s: "wait 0.5" runs 25 frames and "wait 1.2" runs 60. A wait
                // under 0.01 s rounds to 0 frames, and so does a negative one.
                Frames((int)Math.Round(number / 0.02));
                break;
            case "stay":
                // The form is "stay tag count". The count is truncated, so "stay sParking 2.5"
                // runs 2 steps, each one OnTriggerStay message followed by one frame.
                var trigger = words.Length == 3 && isNumber ? Trigger(words[1]) : null;
                if (bus == null || trigger == null)
                {
                    Console.WriteLine(bus == null ? "no active bus" : "no active trigger " + rest);
                    break;
                }
                Console.WriteLine("stayed in " + words[1] + " for " + (int)number + " steps");
                for (int i = 0; i < (int)number && !Engine.quit; i++)
                {
                    bus.gameObject.SendMessage("OnTriggerStay", trigger);
                    Frames(1);
                }
                break;
            case "enter":
                var walker = words.Length == 3 ? GameObject.Find(words[1]) : null;
                var target = words.Length == 3 ? Trigger(words[2]) : null;
                if (walker == null || target == null)
                {
                    Console.WriteLine(walker == null ? "no active object " + words.ElementAtOrDefault(1) : "no active trigger " + words[2]);
                    break;
                }
                Console.WriteLine(words[1] + " entered " + words[2]);
                walker.SendMessage("OnTriggerEnter", target);
                Frames(1);
                break;
            case "ground":
                // "air" gives all four wheels a null ground, so none of them reports a ground hit;
                // any other word must be the tag of an active trigger.
                var surface = rest == "air" ? null : Trigger(rest);
                if (bus == null || (surface == null && rest != "air"))
                {
                    Console.WriteLine(bus == null ? "no active bus" : "no active surface " + rest);
                    break;
                }
                Console.WriteLine("wheels on " + rest);
                bus.FLC.ground = bus.FRC.ground = bus.RLC.ground = bus.RRC.ground = surface;
                Frames(1);
                break;
            case "speed":
                if (bus == null || !isNumber)
                {
                    Console.WriteLine(bus == null ? "no active bus" : "speed takes a number");
                    break;
                }
                Console.WriteLine("speed " + rest);
                // No frame runs here; the new speed takes effect in the frames of later commands.
                bus.GetComponent<RCC_CarControllerV3>().speed = number;
                break;
            case "show":
                // loadedLevel indexes Engine.scenes, whose order Scenes.Register sets.
                Console.WriteLine("scene " + Engine.scenes[Application.loadedLevel].name + ", time scale " + Time.timeScale + ", volume " + AudioListener.volume);
                Show(null, "");
                break;
            case "inspect":
                // GameObject.Find is tried first, then every object by name, so an inactive object
                // can still be inspected.
                Inspect(GameObject.Find(rest) ?? Engine.objects.FirstOrDefault(o => o.name == rest), rest);
                break;
            case "prefs":
                foreach (var pref in PlayerPrefs.values)
                    Console.WriteLine(pref.Key + " = " + pref.Value);
                break;
            default:
                Console.WriteLine("no command " + words[0]);
                break;
        }
    }

    static Collider Trigger(string tag)
    {
        // Returns the Collider of the first active object with this tag and a Collider, or null.
        // Where two objects share a tag, the one created first wins.
        return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy && o.GetComponent<Collider>() != null)?.GetComponent<Collider>();
    }

    static void Show(GameObject parent, string indent)
    {
        // The list is copied before printing. Only objects that are themselves active are listed,
        // and an inactive object hides its whole subtree; each level of depth adds two spaces of
        // indent.
        foreach (var o in Engine.objects.Where(o => o.parent == parent && o.activeSelf).ToList())
        {
            var text = o.GetComponent<Text>();
            var image = o.GetComponent<Image>();
            string line = indent + o.name;
            if (text != null && text.enabled)
                line += " \"" + text.text + "\"";
            if (image != null && image.enabled)
                line += " fill " + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture) + (image.sprite != null ? " sprite " + image.sprite.name : "");
            Console.WriteLine(line);
            Show(o, indent + "  ");
        }
    }

    static void Inspect(GameObject o, string name)
    {
        if (o == null)
        {
            Console.WriteLine("no object " + name);
            return;
        }
        foreach (var component in o.GetComponents<Component>())
        {
            Console.WriteLine(component.GetType().Name);
            foreach (var member in component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                // Members declared on Object or Component are skipped so the listing shows the
                // component's own state.
                if (member.DeclaringType == typeof(Object) || member.DeclaringType == typeof(Component))
                    continue;
                if (member is FieldInfo field)
                    Console.WriteLine("  " + field.Name + " = " + Format(field.GetValue(component)));
                else if (member is PropertyInfo property && property.GetIndexParameters().Length == 0)
                    Console.WriteLine("  " + property.Name + " = " + Format(property.GetValue(component)));
            }
        }
    }

    static string Format(object value)
    {
        // Engine objects print as their name, arrays print element by element through the same
        // method, null prints as "null" and any other value prints in the invariant culture.
        if (value is Object o)
            return o.name;
        if (value is Array array)
            return "[" + string.Join(", ", array.Cast<object>().Select(Format)) + "]";
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
