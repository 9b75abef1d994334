// Runs the start program in this process, as a fresh start: every static field of the game and the
// engine stand-in is set back first, and the saved preferences live in a file of the test's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    readonly StringWriter output = new StringWriter();
    public readonly string Prefs;
    public Host Host;

    static List<(FieldInfo field, object value)> firstValues;

    public GameRun(int seed = 1, string prefs = null)
    {
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        firstValues ??= typeof(Host).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, Fresh(f.GetValue(null)))).ToList();
        foreach (var (field, value) in firstValues) field.SetValue(null, Fresh(value));
        Host = new Host(output, seed, Prefs);
    }

    static object Fresh(object value) => value is Array a ? a.Clone()
        : value is IEnumerable && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), value) : value;

    // Runs the commands and returns what the game printed meanwhile.
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string c in commands) Host.Run(c);
        return output.ToString().Substring(start);
    }

    public string All => output.ToString();

    public static T Find<T>(string name) where T : Component =>
        Engine.Active().Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);

    public void Dispose() => File.Delete(Prefs);
}
