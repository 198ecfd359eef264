// The host's commands: what Unity's player, input module and inspector do, from typed lines.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameHost
{
    /// <summary>
    /// The object the last drag command moved; Event copies it into pointerDrag, Drop sends
    /// end-drag to it and then clears it, and a drop while it is null only prints a message.
    /// </summary>
    static GameObject dragged;

    /// <summary>Registers the scenes and loads MenuScene, as the game starts.</summary>
    public static void Start()
    {
        // Both scene builders are registered under their names before LoadSceneNow asks for
        // MenuScene by that name.
        Engine.Reset();
        Sounds.Mixer(true);
        Engine.RegisterScene("MenuScene", MenuScene.Build);
        Engine.RegisterScene("GameScene", GameScene.Build);
        Engine.LoadSceneNow("MenuScene");
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same in every locale; "0,5" throws
    /// FormatException, which Execute turns into a Bad command line.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Splitting drops empty entries, so runs of spaces act as one separator: "value  Volume   0.5"
    /// gives the three arguments value, Volume and 0.5. Blank lines and lines starting with #
    /// return before anything is echoed.
    /// </summary>
    public static void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        Engine.Print("> " + line);
        var args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing argument makes args[n] throw IndexOutOfRangeException and an unknown path
        // makes Path throw ArgumentException; both end in the catch below. The visibility guard
        // covers press, value, hover and drag only, so leave and drop still reach inactive
        // objects.
        try
        {
            // Unity's pointer reaches only UI that is shown.
            if (args[0] is "press" or "value" or "hover" or "drag" && !Path(args[1]).activeInHierarchy) { Engine.Print(args[1] + " is not shown"); return; }
            switch (args[0])
            {
                case "load": Engine.LoadSceneNow(args[1]); break;
                case "run": Engine.Run(Num(args[1])); break;
                // A key press is followed by one engine step, as is a click, while mouse only
                // moves the pointer and steps nothing.
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(args[1], true));
                    Engine.Step();
                    break;
                case "mouse": Input.PointAtWorld(Num(args[1]), Num(args[2])); break;
                case "click":
                    Input.PointAtWorld(Num(args[1]), Num(args[2]));
                    Input.Click();
                    Engine.Step();
                    break;
                case "press": Press(Path(args[1])); break;
                case "value": Value(Path(args[1]), Num(args[2])); break;
                case "hover": Pointer(Path(args[1]), true); break;
                case "leave": Pointer(Path(args[1]), false); break;
                case "drag": Drag(Path(args[1]), Num(args[2]), Num(args[3])); break;
                case "drop": Drop(Path(args[1])); break;
                case "show": Show(Path(args[1])); break;
                // Everything after the field name is rejoined with single spaces, so a vector
                // survives the split: set Player Transform.position (1, 2, 3) passes the text "(1,
                // 2, 3)" to SetField.
                case "set": SetField(Path(args[1]), args[2], string.Join(" ", args.Skip(3))); break;
                case "quit": Application.Quit(); break;
                default: Engine.Print("Unknown command: " + args[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidOperationException)
        {
            // Only these four exception types become a Bad command line; any other propagates to
            // the caller. Exceptions thrown inside handler scripts don't arrive here, since Script
            // catches them first.
            Engine.Print("Bad command: " + e.Message);
        }
    }

    /// <summary>
    /// A null from Engine.FindAny becomes an ArgumentException naming the path, which Execute
    /// reports.
    /// </summary>
    static GameObject Path(string path) => Engine.FindAny(path) ?? throw new ArgumentException("no object " + path);

    static void Press(GameObject go)
    {
        // Calls onClick's listeners directly rather than through a pointer event, wrapped in
        // Script so a listener's exception is recorded and the command still finishes.
        var button = go.GetComponent<Button>() ?? throw new ArgumentException(go.name + " is not a button");
        Script("Button.onClick", button.onClick.Invoke);
    }

    static void Value(GameObject go, float value)
    {
        // The first of Slider, TMP_Dropdown and Toggle found on the object wins. The dropdown
        // index is truncated by the cast, so 2.7 selects 2; the toggle is on for any nonzero value
        // and off for 0.
        if (go.GetComponent<Slider>() is Slider s) Script("Slider.onValueChanged", () => s.value = value);
        else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown d) Script("TMP_Dropdown.onValueChanged", () => d.value = (int)value);
        else if (go.GetComponent<Toggle>() is Toggle t) Script("Toggle.onValueChanged", () => t.isOn = value != 0);
        else throw new ArgumentException(go.name + " has no value");
    }

    // The pointer's events go to the object and up its parents, as Unity's event system sends them.
    static void Each<T>(GameObject go, bool all, Action<T> call)
    {
        // Walks from the object through each ancestor up to the root, whose parent is null.
        for (var t = go.transform; t != null; t = t.parent)
        {
            // Only components active and enabled at this moment answer, and the list is taken
            // before any handler on this level runs.
            var handlers = t.gameObject.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled).OfType<T>().ToList();
            // Each handler runs in its own Script call, so one throwing doesn't stop the rest; the
            // label joins the handler's type name with the interface's first method name, such as
            // X.OnPointerEnter.
            foreach (var h in handlers) Script(h.GetType().Name + "." + typeof(T).GetMethods()[0].Name, () => call(h));
            // With all false the walk stops at the first level that had any handler, as for drag
            // and drop; with all true it goes on to the root, as for enter and exit.
            if (handlers.Count > 0 && !all) return;
        }
    }

    /// <summary>
    /// position is read from Input.mousePosition at call time, so callers move the pointer first;
    /// Drop does not move it and reuses the last position.
    /// </summary>
    static PointerEventData Event(GameObject enter) =>
        new PointerEventData(EventSystem.current) { pointerEnter = enter, pointerDrag = dragged, position = Input.mousePosition };

    static void Pointer(GameObject go, bool enter)
    {
        // The object's world x and y are used as screen coordinates for the pointer.
        Input.PointAtScreen(go.transform.position.x, go.transform.position.y);
        // Skipped when no EventSystem is current; the enter or exit calls below are still sent.
        if (EventSystem.current != null) EventSystem.current.hovered = enter ? go : null;
        var data = Event(go);
        if (enter) Each<IPointerEnterHandler>(go, true, h => h.OnPointerEnter(data));
        else Each<IPointerExitHandler>(go, true, h => h.OnPointerExit(data));
    }

    static void Drag(GameObject go, float x, float y)
    {
        // dragged is set before Event runs so pointerDrag already names this object; each drag
        // command sends one OnDrag to the nearest handler.
        dragged = go;
        Input.PointAtScreen(x, y);
        var data = Event(go);
        Each<IDragHandler>(go, false, h => h.OnDrag(data));
    }

    static void Drop(GameObject go)
    {
        if (dragged == null) { Engine.Print("Nothing is dragged"); return; }
        var data = Event(go);
        // The target hears OnDrop before the dragged object hears OnEndDrag, both with the same
        // event data, and only then is dragged cleared.
        Each<IDropHandler>(go, false, h => h.OnDrop(data));
        Each<IEndDragHandler>(dragged, false, h => h.OnEndDrag(data));
        dragged = null;
    }

    // A script's exception in a handler is printed as the engine prints one in a message, and the run goes on.
    static void Script(string who, Action call)
    {
        // Catches every exception: Engine.Errors keeps the full text, while the printed line has
        // the type, message and first stack frame, or nothing after the message when there is no
        // stack trace.
        try { call(); }
        catch (Exception e)
        {
            Engine.Errors.Add(who + ": " + e);
            Engine.Print("Exception in " + who + ": " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
    }

    // ---------------- the inspector ----------------

    static string Describe(object v)
    {
        // Case order matters: a destroyed Unity object compares equal to null and prints None
        // before its name is read; strings match before IEnumerable so they aren't listed as
        // characters; floats keep at most three decimals, 1.23456 giving 1.235 and 2 giving 2.
        // Collections recurse, so a float array prints [1, 2.5]; other values use a public name
        // field when it is set, else their invariant string.
        switch (v)
        {
            case null: return "None";
            case UnityEngine.Object o when o == null: return "None";
            case GameObject g: return g.name;
            case Component c: return c.gameObject.name + " (" + c.GetType().Name + ")";
            case UnityEngine.Object o: return o.name;
            case string s: return "\"" + s + "\"";
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Describe)) + "]";
            default:
                var name = v.GetType().GetField("name")?.GetValue(v);
                return name != null ? Describe(name) : Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Keeps instance fields that are public or marked SerializeField, leaving out HideInInspector
    /// fields and delegate-typed ones.
    /// </summary>
    static bool Shown(FieldInfo f) =>
        !f.IsStatic && !f.IsDefined(typeof(HideInInspector)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) &&
        !typeof(Delegate).IsAssignableFrom(f.FieldType);

    public static void Show(GameObject go)
    {
        var t = go.transform;
        // A GameObject that is active itself under an inactive parent prints inactive (parent).
        Engine.Print(go.name + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "inactive (parent)" : "inactive") +
            ", tag " + go.tag + ", layer " + LayerMask.LayerToName(go.layer) + ", position " + t.position + ", children " + t.childCount);
        // Transform is skipped because its position is already on the header line.
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            var fields = Engine.AllFields(c.GetType()).Where(Shown).Select(f => f.Name + " = " + Describe(f.GetValue(c)));
            var own = c.GetType().Namespace?.StartsWith("UnityEngine") == true || c.GetType().Namespace == "TMPro" ? c.ToString() : null;
            // The ToString text is dropped when it ends in a parenthesis, the name (Type) form
            // UnityEngine.Object gives by default, which would repeat the header; Behaviours and
            // Colliders that are switched off are marked (disabled).
            Engine.Print("  " + c.GetType().Name + (c is Behaviour b && !b.enabled || c is Collider col && !col.enabled ? " (disabled)" : "") +
                (own != null && !own.EndsWith(")") ? ": " + own : "") + (fields.Any() ? " { " + string.Join("; ", fields) + " }" : ""));
        }
    }

    static void SetField(GameObject go, string target, string text)
    {
        // The target needs exactly one dot, as in Health.current; the component is matched by its
        // type name without namespace, and the first match wins.
        var parts = target.Split('.');
        if (parts.Length != 2) throw new ArgumentException("expected COMPONENT.FIELD");
        object comp = parts[0] == "Transform" ? go.transform :
            go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0])
            ?? throw new ArgumentException(go.name + " has no " + parts[0]);
        // A field found by Kit.Field takes precedence; a public property of that name is used only
        // when no field is found.
        var field = Kit.Field(comp.GetType(), parts[1]);
        var prop = field == null ? comp.GetType().GetProperty(parts[1]) : null;
        var type = field?.FieldType ?? prop?.PropertyType ?? throw new ArgumentException(parts[0] + " has no " + parts[1]);
        object value = Parse(type, text);
        if (field != null) field.SetValue(comp, value); else prop.SetValue(comp, value);
        // The printed value is the parsed one, not read back from the component.
        Engine.Print(go.name + " " + target + " = " + Describe(value));
    }

    /// <summary>
    /// bool.Parse accepts true or false in any case, enums match names case-insensitively and
    /// LayerMask takes the raw bit mask as an integer.
    /// </summary>
    static object Parse(Type type, string text)
    {
        if (type == typeof(string)) return text;
        if (type == typeof(bool)) return bool.Parse(text);
        if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return Num(text);
        if (type == typeof(LayerMask)) return (LayerMask)int.Parse(text, CultureInfo.InvariantCulture);
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(Vector3))
        {
            // Parentheses are trimmed and both commas and spaces separate: "(1, 2, 3)" splits into
            // 1, empty, 2, empty, 3, and the empties are dropped. Fewer than three numbers throws
            // IndexOutOfRangeException, caught by Execute; extra numbers are ignored.
            var p = text.Trim('(', ')').Split(',', ' ').Where(s => s.Length > 0).Select(Num).ToArray();
            return new Vector3(p[0], p[1], p[2]);
        }
        throw new ArgumentException("cannot set a " + type.Name);
    }
}
