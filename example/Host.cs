// The host's commands: the player's taps, touches and waiting, the engine's contacts, and a print of
// what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The assembly holding the game's own classes: Press only calls handlers declared in it, and
    /// Describe prints a bare component name only for types from it.
    /// </summary>
    private static readonly Assembly _game = typeof(AppController).Assembly;

    public static void Start()
    {
        // Scenes must be registered before the first load, and the name passed is the enum's text,
        // "SplashScene", the same string Register gives AddScene.
        Scenes.Register();
        Engine.LoadScene("" + Scene.SplashScene);
    }

    // Runs one command line and prints what it reports.
    public static void Execute(string line)
    {
        // Runs of spaces count as one separator, so a blank or all-space line yields no words and
        // prints nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string report;
        // Parse errors and absent words from every command end up here: "wait abc" throws a
        // FormatException and prints "bad argument in: wait abc", while a bare "wait" reads
        // words[1] past the end and prints "missing argument in: wait". Any other exception is not
        // caught.
        try
        {
            report = Run(words);
        }
        catch (FormatException)
        {
            report = "bad argument in: " + line;
        }
        catch (IndexOutOfRangeException)
        {
            report = "missing argument in: " + line;
        }
        if (report != null)
        {
            Console.WriteLine(report);
        }
    }

    private static string Run(string[] words)
    {
        // Each command reads fixed positions and ignores extra words, except set, which joins
        // everything after the target with single spaces, so "set X.F hello  world" stores "hello
        // world".
        switch (words[0])
        {
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" works whatever the
                // machine's locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return null;
            case "press":
                return Press(words[1]);
            case "set":
                return Set(words[1], string.Join(" ", words.Skip(2)));
            case "touch":
                return Touch(words[1], words[2], words[3]);
            case "collide":
                return Collide(words[1], words[2]);
            case "show":
                return Show(words.Length > 1 ? words[1] : null);
            default:
                return "unknown command: " + words[0] + " (wait, press, set, touch, collide, show)";
        }
    }

    // A tap on a button: calls the component's public handler, unless its screen is not shown or
    // the button that the handler is named after is not interactable.
    public static string Press(string target)
    {
        Component component;
        string member;
        string error = Split(target, "Method", out component, out member);
        if (error != null)
        {
            return error;
        }
        // Only a public, parameterless instance method matches, and one declared outside the
        // game's assembly (ToString, declared by object, for example) is reported as missing.
        MethodInfo handler = component.GetType().GetMethod(member, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);
        if (handler == null || handler.DeclaringType.Assembly != _game)
        {
            return "no button handler " + member + " on " + NameOf(component);
        }
        string refusal = Refusal(component);
        // A handler named like "PlaySelected" loses its last eight letters ("Selected") to name
        // the field "Play"; if that field holds a Button that is not interactable, the tap is
        // refused. Without the suffix, or without such a Button field, no button state is checked.
        Button button = member.EndsWith("Selected") ? component.GetType().GetField(member.Substring(0, member.Length - 8))?.GetValue(component) as Button : null;
        // The screen check runs first, so a hidden screen is reported even when the button is also
        // disabled.
        if (refusal == null && button != null && !button.interactable)
        {
            refusal = "refused: " + button.name + " is not interactable";
        }
        if (refusal != null)
        {
            return refusal;
        }
        Engine.Guard(() => handler.Invoke(component, null));
        return null;
    }

    // The player changing a toggle, a slider or an input field.
    public static string Set(string target, string value)
    {
        Component component;
        string member;
        string error = Split(target, "Field", out component, out member);
        if (error != null)
        {
            return error;
        }
        // GetField without binding flags finds public fields only; a missing field or a null value
        // also ends in the "is not a toggle" message.
        Component field = component.GetType().GetField(member)?.GetValue(component) as Component;
        if (!(field is Toggle || field is Slider || field is InputField))
        {
            return target + " is not a toggle, slider or input field";
        }
        // Both the controller's screen and the field's own object must be shown; when both fail,
        // the controller's refusal is the one reported.
        string refusal = Refusal(component) ?? (field.gameObject.activeInHierarchy ? null : "refused: " + field.name + " is hidden");
        if (refusal != null)
        {
            return refusal;
        }
        // bool.Parse accepts "true" or "false" in any letter case; other text throws
        // FormatException, which Execute reports as a bad argument.
        if (field is Toggle)
        {
            ((Toggle)field).isOn = bool.Parse(value);
        }
        else if (field is Slider)
        {
            ((Slider)field).value = float.Parse(value, CultureInfo.InvariantCulture);
        }
        else
        {
            ((InputField)field).text = value;
        }
        return null;
    }

    // One frame with a touch at screen point (x, y).
    public static string Touch(string phase, string x, string y)
    {
        TouchPhase touchPhase;
        if (!Enum.TryParse(phase, true, out touchPhase))
        {
            return "unknown touch phase: " + phase + " (began, moved, ended)";
        }
        // Both coordinates are parsed before anything changes, so a bad number leaves no touch set
        // and runs no frame.
        Input.SetTouch(touchPhase, new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture)));
        Engine.Frame();
        return null;
    }

    // The engine's physics reporting a contact between every active component of the type and
    // the object with the tag.
    public static string Collide(string typeName, string tag)
    {
        IEnumerable<Component> components = Engine.Components();
        // The first active Transform with the tag stands for its object, since each object has one
        // Transform; the tag must match exactly.
        Component other = components.FirstOrDefault(c => c is Transform && c.tag == tag && c.gameObject.activeInHierarchy);
        if (other == null)
        {
            return "no active object is tagged " + tag;
        }
        // Types match by short name alone, and only MonoBehaviours on active objects receive the
        // contact; each one gets its own Collision2D naming the tagged object.
        List<MonoBehaviour> targets = components.OfType<MonoBehaviour>().Where(c => c.GetType().Name == typeName && c.gameObject.activeInHierarchy).ToList();
        if (targets.Count == 0)
        {
            return "no active " + typeName;
        }
        foreach (MonoBehaviour target in targets)
        {
            Engine.Send(target, "OnCollisionEnter2D", new Collision2D(other.gameObject));
        }
        return null;
    }

    // The scene's shown objects, or those under one component, with what the player sees of them.
    public static string Show(string target)
    {
        string error;
        IEnumerable<GameObject> roots = Engine.Roots();
        if (target != null)
        {
            Component component = Find(target, out error);
            if (component == null)
            {
                return error;
            }
            roots = new[] { component.gameObject };
        }
        // The header reads like "[GameScene at 1.25 s]", with the clock rounded to two decimals.
        List<string> lines = new List<string> { "[" + Engine.SceneName + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s]" };
        // An inactive root is skipped with everything under it; with a target whose object is
        // inactive, only the header is printed.
        foreach (GameObject root in roots.Where(r => r.activeInHierarchy))
        {
            Describe(root.transform, "", lines);
        }
        return string.Join(Environment.NewLine, lines);
    }

    private static void Describe(Transform transform, string indent, List<string> lines)
    {
        GameObject gameObject = transform.gameObject;
        List<string> parts = gameObject.GetComponents<Component>().Select(Describe).Where(p => p != null).ToList();
        // Position and rotation are printed only for registered movers and physics bodies; the
        // angle is folded into -180..180, so an eulerAngles.z of 270 prints as -90.0.
        if (Scenes.Movers.Contains(gameObject) || gameObject.GetComponent<Rigidbody2D>() != null)
        {
            Vector3 position = transform.position;
            float angle = transform.rotation.eulerAngles.z;
            parts.Add(string.Format(CultureInfo.InvariantCulture, "at ({0:0.00}, {1:0.00}) rot {2:0.0}", position.x, position.y, angle > 180 ? angle - 360 : angle));
        }
        // The name is left out when a part already equals it: an object named "GameController"
        // that holds the scene's only GameController prints that word once.
        if (!parts.Contains(gameObject.name))
        {
            parts.Insert(0, gameObject.name);
        }
        lines.Add(indent + string.Join("  ", parts));
        for (int i = 0; i < transform.childCount; i++)
        {
            // The parent is active in the hierarchy here, so a child's own active flag decides
            // whether it is shown; an inactive child hides its whole subtree.
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                Describe(transform.GetChild(i), indent + "  ", lines);
            }
        }
    }

    private static string Describe(Component component)
    {
        CultureInfo c = CultureInfo.InvariantCulture;
        if (component is Text)
        {
            // Line breaks become " / " so each object stays on one line; Environment.NewLine is
            // replaced first so that a "\r\n" pair becomes a single separator.
            return "\"" + ((Text)component).text.Replace(Environment.NewLine, " / ").Replace("\n", " / ") + "\"";
        }
        if (component is Button)
        {
            // An interactable button adds nothing; only the disabled state, which makes Press
            // refuse, is printed.
            return ((Button)component).interactable ? null : "(not interactable)";
        }
        if (component is Toggle)
        {
            return "isOn=" + ((Toggle)component).isOn;
        }
        if (component is Slider)
        {
            // "0.##" drops trailing zeros: 0.5 prints as "0.5" and 1 as "1".
            return "value=" + ((Slider)component).value.ToString("0.##", c);
        }
        if (component is InputField)
        {
            return "text=\"" + ((InputField)component).text + "\"";
        }
        if (component is AudioSource)
        {
            AudioSource audio = (AudioSource)component;
            return string.Format(c, "clip={0} {1} volume={2:0.##}", audio.clip == null ? "none" : audio.clip.name, audio.isPlaying ? "playing" : "stopped", audio.volume);
        }
        if (component is Animator)
        {
            Animator animator = (Animator)component;
            return string.Format(c, "state={0} speed={1:0.##}{2}", animator.state, animator.speed, animator.enabled ? "" : " (disabled)");
        }
        if (component is LineRenderer)
        {
            LineRenderer line = (LineRenderer)component;
            return !line.enabled ? null : "line " + string.Join(" ", Enumerable.Range(0, line.positionCount).Select(i => string.Format(c, "({0:0.00}, {1:0.00})", line.GetPosition(i).x, line.GetPosition(i).y)));
        }
        // Components whose types come from other assemblies print nothing.
        return component.GetType().Assembly == _game ? NameOf(component) : null;
    }

    // "Type" when the scene holds one such component, else "Type#i".
    private static string NameOf(Component component)
    {
        // The index counts every live component of exactly this type, inactive ones too, in
        // Engine.Components order; subclasses are not counted.
        List<Component> all = Engine.Components().Where(c => c.GetType() == component.GetType()).ToList();
        return all.Count == 1 ? component.GetType().Name : component.GetType().Name + "#" + all.IndexOf(component);
    }

    // "Type#i" is the i-th live component of that type; "Type" is the first that is shown, else the
    // first.
    private static Component Find(string spec, out string error)
    {
        string[] parts = spec.Split('#');
        // Types are matched by short name, so the "Type#i" names that show prints can be passed
        // back to press and set when no two types share that name.
        List<Component> all = Engine.Components().Where(c => c.GetType().Name == parts[0]).ToList();
        // A non-numeric index throws FormatException, reported as a bad argument; a negative one
        // such as "#-1" falls through to the unindexed search, and an index past the end finds
        // nothing.
        int index = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : -1;
        // The unindexed search prefers a component that Refusal passes; when none does, the first
        // is still returned so the command can report why it is refused.
        Component found = index >= 0 ? all.ElementAtOrDefault(index) : all.FirstOrDefault(c => Refusal(c) == null) ?? all.FirstOrDefault();
        error = found == null ? "no " + spec + " in " + Engine.SceneName : null;
        return found;
    }

    // Splits "Type[#i].Member" into the component and the member's name.
    private static string Split(string target, string kind, out Component component, out string member)
    {
        string error = null;
        // The split is at the last dot, so "Type#i.Member" works; with no dot, Find is skipped,
        // component stays null and the format message is returned.
        int dot = target.LastIndexOf('.');
        component = dot < 0 ? null : Find(target.Substring(0, dot), out error);
        member = target.Substring(dot + 1);
        return dot < 0 ? "expected Type[#i]." + kind + ", got: " + target : error;
    }

    private static string Refusal(Component component)
    {
        GameObject screen;
        // activeInHierarchy is false when the object or any ancestor is inactive; a component with
        // no registered screen needs only this check.
        if (!component.gameObject.activeInHierarchy)
        {
            return "refused: " + NameOf(component) + " is not active";
        }
        if (Scenes.Screens.TryGetValue(component, out screen) && !screen.activeInHierarchy)
        {
            return "refused: " + NameOf(component) + "'s " + screen.name + " is hidden";
        }
        return null;
    }
}
