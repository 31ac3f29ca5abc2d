using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's input, one command a line: wait, call, tilt, enter, stay, exit, hit, pause, resume
/// and show. A bad line prints why and is skipped.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Run catches only this type; any other exception thrown while a command runs leaves Run.
    /// </summary>
    class BadCommand : Exception
    {
        public BadCommand(string message) : base(message) { }
    }

    public static void Run(string line)
    {
        Console.WriteLine("> " + line);
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A line is echoed before this check, so blank lines and "#" comments still show in the
        // output.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Args(words, 2);
                    // Seconds become frames at 50 a second: "wait 0.5" runs 25 frames, and a zero
                    // or negative time runs none.
                    for (int i = (int)Math.Round(Number(words[1]) * 50); i > 0; i--) Engine.Frame();
                    break;
                case "call": Call(words); break;
                case "tilt":
                    Args(words, 4);
                    Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                    break;
                case "enter":
                case "stay":
                case "exit":
                    Args(words, 3);
                    // "enter" becomes OnTriggerEnter, "stay" OnTriggerStay and "exit"
                    // OnTriggerExit; each object is sent the other's collider.
                    Contact(words, "OnTrigger" + char.ToUpper(words[0][0]) + words[0].Substring(1), a => a, b => b);
                    break;
                case "hit":
                    Args(words, 4);
                    Hit(words, Number(words[3]));
                    break;
                case "pause": Engine.Pause(true); break;
                case "resume": Engine.Pause(false); break;
                case "show":
                    Args(words, 3);
                    var (target, path) = Target(Find(words[1]), words[2]);
                    // path[0] only chose the target, so reading starts at path[1]:
                    // "Rigidbody.velocity.x" reads velocity, then x.
                    object value = path.Skip(1).Aggregate(target, Member);
                    Console.WriteLine(words[2] + " = " + Format(value));
                    break;
                default: throw new BadCommand("unknown command " + words[0]);
            }
        }
        catch (BadCommand e) { Console.WriteLine("Bad command: " + e.Message); }
    }

    static void Args(string[] words, int count)
    {
        // count includes the command word, so Args(words, 3) demands two arguments.
        if (words.Length < count) throw new BadCommand(words[0] + " needs " + (count - 1) + " arguments");
    }

    /// <summary>
    /// Invariant culture, so "0.5" is read the same on every machine and "0,5" is rejected.
    /// </summary>
    static float Number(string s) =>
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : throw new BadCommand("not a number: " + s);

    static GameObject Find(string path) => Engine.Find(path, true) ?? throw new BadCommand("no object named " + path);

    /// <summary>The component named by "Type.member...", or the GameObject itself for "GameObject.member".</summary>
    static (object, string[]) Target(GameObject go, string spec)
    {
        var path = spec.Split('.');
        if (path.Length < 2) throw new BadCommand("write Type.member, not " + spec);
        if (path[0] == "GameObject") return (go, path);
        // A base type name also matches, so "Collider" finds a BoxCollider; the first matching
        // component wins.
        var c = go.GetComponents<Component>().FirstOrDefault(x => Chain(x.GetType()).Any(t => t.Name == path[0]));
        return (c ?? throw new BadCommand(go.name + " has no " + path[0]), path);
    }

    static System.Collections.Generic.IEnumerable<Type> Chain(Type t)
    {
        for (; t != null; t = t.BaseType) yield return t;
    }

    static object Member(object o, string name)
    {
        // Index and key lookups come before the null check, and a list item that is not a number
        // falls through to the member lookup.
        if (o is IList list && int.TryParse(name, out int i)) return i < list.Count ? list[i] : throw new BadCommand("no item " + i);
        if (o is IDictionary map && map.Contains(name)) return map[name];
        if (o == null) throw new BadCommand("no value to read " + name + " from");
        // Each type is searched alone, so private members of base classes are found; the most
        // derived type wins, and a field wins over a property of the same name.
        foreach (var t in Chain(o.GetType()))
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var f = t.GetField(name, all);
            if (f != null) return f.GetValue(o);
            var p = t.GetProperty(name, all);
            if (p != null) return p.GetValue(o);
        }
        throw new BadCommand(o.GetType().Name + " has no member " + name);
    }

    /// <summary>
    /// Strings come before IEnumerable so they print whole and not as characters; numbers print
    /// with a dot.
    /// </summary>
    static string Format(object v) => v switch
    {
        null => "null",
        string s => s,
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        _ => v.ToString()
    };

    /// <summary>Calls a public method as a UI button would, with the arguments converted to its parameters.</summary>
    static void Call(string[] words)
    {
        Args(words, 3);
        var (target, path) = Target(Find(words[1]), words[2]);
        var args = words.Skip(3).ToArray();
        // Text parameters are tried last, so "OpenMenu 1" takes the index and not a name.
        var methods = target.GetType().GetMethods().Where(m => m.Name == path[1])
            .OrderBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(string)));
        foreach (var m in methods)
        {
            var ps = m.GetParameters();
            // Optional parameters may be left out and take their default values.
            if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional)) continue;
            object[] values;
            try { values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException) { continue; }
            try
            {
                var result = m.Invoke(target, values);
                if (m.ReturnType != typeof(void)) Console.WriteLine(words[2] + " returned " + Format(result));
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        throw new BadCommand(target.GetType().Name + " has no public method " + path[1] + " that takes " + string.Join(" ", args));
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(Vector3))
        {
            // Written "1,2,3" with no spaces, because the line is split on spaces.
            var p = s.Split(',');
            if (p.Length != 3) throw new FormatException();
            return new Vector3(Number(p[0]), Number(p[1]), Number(p[2]));
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            var go = Find(s);
            return t == typeof(GameObject) ? go : go.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType) ?? throw new BadCommand(s + " has no " + t.Name);
        }
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static void Contact(string[] words, string message, Func<Collider, object> toA, Func<Collider, object> toB)
    {
        var a = Find(words[1]);
        var b = Find(words[2]);
        var ca = a.GetComponent<Collider>();
        var cb = b.GetComponent<Collider>();
        foreach (var (go, c) in new[] { (a, ca), (b, cb) })
        {
            if (c == null) throw new BadCommand(go.name + " has no collider");
            // Both objects are checked before either is sent anything, so a failed check sends no
            // message at all.
            if (!go.activeInHierarchy || !c.enabled) throw new BadCommand(go.name + " is inactive or its collider is off: no event");
        }
        // toA(cb) is evaluated before a's message is sent, so in Hit the body is already moving
        // when a handles the collision.
        a.SendMessage(message, toA(cb));
        b.SendMessage(message, toB(ca));
    }

    /// <summary>The first object runs into the second at that speed along its forward axis, and the impact stops it.</summary>
    static void Hit(string[] words, float speed)
    {
        var a = Find(words[1]);
        var body = a.GetComponent<Rigidbody>();
        var v = a.transform.forward * speed;
        Contact(words, "OnCollisionEnter", cb =>
            {
                if (body != null) body.velocity = v;
                return new Collision { gameObject = cb.gameObject, collider = cb, relativeVelocity = v };
            },
            ca => new Collision { gameObject = ca.gameObject, collider = ca, relativeVelocity = -v });
        // Both messages have been handled at this point, so the body stops after the impact
        // whatever they did with it.
        if (body != null) body.velocity = Vector3.zero;
    }
}
