// The start: does Unity's part (settings, scene builders, input) and runs commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads the command-line options into static settings on EngineHost and Scenes, then starts the
/// scenes. It then loops over standard input, echoing each line and handing it to Commands.Run
/// until "quit" or end of input. Commands finds types by name through reflection and prefers
/// global-namespace types, then UnityEngine ones. It keeps every "set" as a rule that is applied
/// again after each command, on each frame update and before each Awake. An exception inside a
/// command is printed and the loop continues; a reflection wrapper is peeled off so the inner
/// exception is shown.
/// </summary>
public static class Program
{
    /// <summary>
    /// Returns 2 on any unrecognised argument, after printing the usage line, and 0 when input ends
    /// or "quit" is read.
    /// </summary>
    public static int Main(string[] args)
    {
        // Number parsing and printing (float.Parse, Convert, "0.##" formats) then read and write
        // "0.5" the same on any machine locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") EngineHost.DataPath = Path.GetFullPath(args[++i]);
            else if (args[i] == "--songs") Scenes.SongServer = args[++i];
            else if (args[i] == "--edit") EngineHost.EditMode = true;
            else { Console.Error.WriteLine("usage: Host [--data DIR] [--songs URL] [--edit]"); return 2; }
        }
        // Must follow the option loop, because Start reads Scenes.SongServer to build the download
        // address list.
        Scenes.Start();
        var commands = new Commands();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without an echo, so a script
            // file can carry its own notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // The echo puts each command into the transcript just before its output.
            Console.WriteLine("> " + line);
            // Run returns false only for "quit", which ends the loop.
            try { if (!commands.Run(line)) break; }
            catch (Exception e) { Console.WriteLine("error: " + ((e as TargetInvocationException)?.InnerException ?? e)); }
        }
        return 0;
    }
}

// The host commands: wait, call, set, add, scene, mouse, key, screen, tree, prefs, quit.
public class Commands
{
    /// <summary>
    /// One "set" command. Done records the components already given the value, so each gets it once
    /// and later changes made by the game are not overwritten.
    /// </summary>
    class Rule { public Type Type; public FieldInfo Field; public object Value; public HashSet<object> Done = new HashSet<object>(); }
    readonly List<Rule> rules = new List<Rule>();

    /// <summary>
    /// Hooking BeforeAwake lets a rule reach components created later before their Awake runs, much
    /// as inspector values would.
    /// </summary>
    public Commands() { EngineHost.FrameUpdate += ApplyRules; EngineHost.BeforeAwake += ApplyRules; }

    public bool Run(string line)
    {
        int sp = line.IndexOf(' ');
        // Splits off the first word, e.g. "call Foo.Bar 3" gives cmd "call" and rest "Foo.Bar 3";
        // with no space, rest is empty.
        string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        switch (cmd)
        {
            case "wait": EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "call": Call(rest); break;
            case "set": Set(rest); break;
            case "add": Add(rest); break;
            case "scene": SceneManager.LoadScene(rest); break;
            // Only button 0 is driven; "down" presses it and any other word releases it.
            case "mouse": EngineHost.SetMouseButton(0, rest == "down"); break;
            // Key names match KeyCode members case-insensitively, e.g. "space" gives
            // KeyCode.Space.
            case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
            case "screen": Screen(); break;
            case "tree": Tree(rest); break;
            case "prefs": Prefs(); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + cmd); break;
        }
        // Applying rules after every command also covers components created by this command, such
        // as those from "add".
        ApplyRules();
        return true;
    }

    // "Type.Method args" or "Type[n].Method args": a public method of the n-th instance (active ones first), or a static one.
    void Call(string rest)
    {
        var words = Split(rest);
        // The dot is searched for after any ']', so "Foo[1].Bar" gives typeName "Foo[1]" and name
        // "Bar". Without ']', IndexOf returns -1 and the search starts at 0.
        int dot = words[0].IndexOf('.', words[0].IndexOf(']') + 1);
        string typeName = words[0].Substring(0, dot), name = words[0].Substring(dot + 1);
        int index = 0;
        // For "Foo[1]", b is 3 and Substring(4, 1) gives "1", so index 1 and typeName "Foo".
        if (typeName.EndsWith("]")) { int b = typeName.IndexOf('['); index = int.Parse(typeName.Substring(b + 1, typeName.Length - b - 2)); typeName = typeName.Substring(0, b); }
        Type type = FindType(typeName);
        var args = words.Skip(1).ToArray();
        // Overloads are tried in reflection order, and the first whose argument count fits and
        // whose arguments all parse is invoked.
        foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy).Where(m => m.Name == name))
        {
            var ps = m.GetParameters();
            // Skips overloads that take fewer parameters than were given or need more non-optional
            // ones than were given.
            if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional)) continue;
            object[] values;
            // A parameter without a supplied word takes its declared default. A parse failure
            // moves on to the next overload instead of failing the command.
            try { values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
            catch (Exception) { continue; }
            object target = null;
            if (!m.IsStatic)
            {
                var all = Instances(type);
                if (index >= all.Count) { Console.WriteLine("no instance of " + typeName + (index > 0 ? "[" + index + "]" : "")); return; }
                target = all[index];
            }
            object result = m.Invoke(target, values);
            // Void methods print "called ...", and others print the shown return value.
            Console.WriteLine(m.ReturnType == typeof(void) ? "called " + words[0] : words[0] + " = " + Show(result));
            return;
        }
        // Falls back to reading a public field or property of that name, but only when no
        // arguments were given.
        var member = args.Length == 0 ? (MemberInfo)type.GetField(name) ?? type.GetProperty(name) : null;
        if (member == null) { Console.WriteLine("no method " + words[0] + " taking " + args.Length + " argument(s)"); return; }
        var inst = Instances(type);
        bool isStatic = (member as FieldInfo)?.IsStatic ?? ((PropertyInfo)member).GetMethod.IsStatic;
        if (!isStatic && index >= inst.Count) { Console.WriteLine("no instance of " + typeName); return; }
        object owner = isStatic ? null : inst[index];
        Console.WriteLine(words[0] + " = " + Show(member is FieldInfo fi ? fi.GetValue(owner) : ((PropertyInfo)member).GetValue(owner)));
    }

    // "Type.field value": sets a serialized field on every instance now and on later ones before their Awake (the inspector), then OnValidate.
    void Set(string rest)
    {
        int sp = rest.IndexOf(' ');
        string target = rest.Substring(0, sp), value = rest.Substring(sp + 1).Trim();
        int dot = target.IndexOf('.');
        Type type = FindType(target.Substring(0, dot));
        FieldInfo field = null;
        // DeclaredOnly is used with a walk up the base types, so private fields declared on a base
        // class are found too.
        for (Type t = type; t != null && field == null; t = t.BaseType)
            field = t.GetField(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (field == null) { Console.WriteLine("no field " + target); return; }
        // The value is parsed once. The same object goes to every instance, and the rule is kept
        // so later instances also receive it.
        var rule = new Rule { Type = type, Field = field, Value = Parse(Unquote(value), field.FieldType) };
        rules.Add(rule);
        // The count covers only instances that had not already been set by this rule.
        Console.WriteLine("set " + target + " = " + Show(rule.Value) + " on " + Apply(rule) + " instance(s)");
    }

    void ApplyRules() { foreach (var r in rules) Apply(r); }

    int Apply(Rule r)
    {
        int n = 0;
        foreach (var c in Instances(r.Type))
        {
            // HashSet.Add returns false for a component already handled, which keeps repeated
            // ApplyRules calls from re-setting it.
            if (!r.Done.Add(c)) continue;
            r.Field.SetValue(c, r.Value);
            // OnValidate is looked up on the rule's type, public or not, and is skipped when
            // absent.
            r.Type.GetMethod("OnValidate", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(c, null);
            n++;
        }
        return n;
    }

    // "Type [Type2 ...]": the components on one new object in the active scene.
    void Add(string rest)
    {
        var names = Split(rest);
        // The object takes the last type name, e.g. "add Camera AudioListener" makes an object
        // named "AudioListener" with both components.
        var go = new GameObject(names[names.Length - 1]);
        foreach (var n in names) go.AddComponent(FindType(n));
        Console.WriteLine("added " + Path(go.transform) + " with " + string.Join(", ", names));
    }

    void Screen()
    {
        // Each loaded scene is listed, and the one whose name matches the active scene is marked.
        foreach (var s in EngineHost.LoadedScenes)
            Console.WriteLine("scene: " + s.name + (s.name == SceneManager.GetActiveScene().name ? " (active)" : ""));
        // Only objects active in the hierarchy are shown, with enabled non-empty UI Text and
        // non-empty TextMesh content.
        foreach (var go in AllObjects().Where(g => g.activeInHierarchy))
        {
            var t = go.GetComponent<UnityEngine.UI.Text>();
            if (t != null && t.enabled && !string.IsNullOrEmpty(t.text)) Console.WriteLine("  " + Path(go.transform) + ": " + t.text);
            var m = go.GetComponent<TextMesh>();
            if (m != null && !string.IsNullOrEmpty(m.text)) Console.WriteLine("  " + Path(go.transform) + ": " + m.text);
        }
    }

    void Tree(string path)
    {
        if (path.Length > 0)
        {
            // Matches a full path such as "Canvas/Start" or a bare name, and takes the first hit
            // in depth-first order.
            var go = AllObjects().FirstOrDefault(g => Path(g.transform) == path || g.name == path);
            if (go == null) Console.WriteLine("no object " + path); else Tree(go.transform, 0);
            return;
        }
        foreach (var go in Roots()) Tree(go.transform, 0);
    }

    void Tree(Transform t, int depth)
    {
        var p = t.localPosition;
        string comps = string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
        // Position is printed only when non-zero, to two decimals; the Transform is left out of
        // the component list.
        Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)")
            + (p == Vector3.zero ? "" : string.Format(CultureInfo.InvariantCulture, " @({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z))
            + (comps.Length > 0 ? " [" + comps + "]" : ""));
        for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1);
    }

    void Prefs()
    {
        var file = System.IO.Path.Combine(EngineHost.DataPath, "PlayerPrefs.json");
        if (!File.Exists(file)) return;
        // Entries are sorted by key with ordinal comparison, and the second element of each value
        // array is printed.
        foreach (var kv in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)).OrderBy(kv => kv.Key, StringComparer.Ordinal))
            Console.WriteLine("  " + kv.Key + " = " + kv.Value[1]);
    }

    // Objects of the loaded scenes (and those kept across loads), depth first in sibling order.
    static IEnumerable<GameObject> Roots() { return EngineHost.LoadedScenes.SelectMany(s => s.GetRootGameObjects()); }

    static IEnumerable<GameObject> AllObjects()
    {
        // GetComponentsInChildren with true includes inactive objects, so the walk covers every
        // object under each root.
        foreach (var r in Roots()) foreach (var t in r.GetComponentsInChildren<Transform>(true)) yield return t.gameObject;
    }

    static List<Component> Instances(Type type)
    {
        var all = AllObjects().SelectMany(g => g.GetComponents(type)).Where(c => c != null).ToList();
        // Active components come first, then inactive ones, each in tree order; the n in "Type[n]"
        // indexes this list.
        return all.Where(c => c.gameObject.activeInHierarchy).Concat(all.Where(c => !c.gameObject.activeInHierarchy)).ToList();
    }

    static Type FindType(string name)
    {
        // An assembly that fails partly to load still contributes the types that did load.
        var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
            .Where(t => t.Name == name || t.FullName == name).ToList();
        // Prefers a global-namespace type, then one under UnityEngine, then any match, e.g.
        // "Image" resolves to UnityEngine.UI.Image unless a global Image exists.
        var type = types.FirstOrDefault(t => t.Namespace == null) ?? types.FirstOrDefault(t => t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) ?? types.FirstOrDefault();
        if (type == null) throw new Exception("no type " + name);
        return type;
    }

    /// <summary>
    /// Builds the slash path from the root down, e.g. "Canvas/Start".
    /// </summary>
    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    /// <summary>
    /// Removes one pair of surrounding double quotes, and only when both ends have one.
    /// </summary>
    static string Unquote(string s) { return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s; }

    static string[] Split(string s)
    {
        var words = new List<string>();
        for (int i = 0; i < s.Length;)
        {
            if (s[i] == ' ') { i++; continue; }
            // A quoted word runs to its closing quote, so a value can hold spaces. With no closing
            // quote, IndexOf gives -1, end becomes 0, and the word runs to the end of the string.
            int end = s[i] == '"' ? s.IndexOf('"', i + 1) + 1 : s.IndexOf(' ', i);
            if (end <= 0) end = s.Length;
            // For `a "b c" d` this yields a, b c and d.
            words.Add(Unquote(s.Substring(i, end - i)));
            i = end;
        }
        return words.ToArray();
    }

    static object Parse(string s, Type t)
    {
        if (t == typeof(string)) return s;
        // "1" reads as true. Otherwise bool.Parse accepts "true" or "false" in any case and throws
        // on other text.
        if (t == typeof(bool)) return s == "1" || bool.Parse(s);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            // "null" clears a reference. Otherwise a scene object is matched by path or name, and
            // then Resources is tried.
            if (s == "null") return null;
            var go = AllObjects().FirstOrDefault(g => Path(g.transform) == s || g.name == s);
            // For a component type this takes that component from the matched object, which is
            // null if the object lacks it.
            if (go != null) return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
            return Resources.Load(s, t);
        }
        if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        // Accepts "(1, 2, 3)" or "1,2,3": parentheses are trimmed and the three comma-separated
        // floats are read.
        if (t == typeof(Vector3)) { var v = s.Trim('(', ')').Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); return new Vector3(v[0], v[1], v[2]); }
        throw new Exception("can't read " + t.Name);
    }

    static string Show(object o)
    {
        // Destroyed Unity objects compare equal to null here, so they print as "null".
        if (o is UnityEngine.Object u) return u == null ? "null" : u.name + " (" + u.GetType().Name + ")";
        // Collections print element by element through Show, e.g. "[1, 2]"; strings are kept
        // whole.
        if (o is System.Collections.IEnumerable e && !(o is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        return o == null ? "null" : Convert.ToString(o, CultureInfo.InvariantCulture);
    }
}
