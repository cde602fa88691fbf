using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game in this process through the start's own scene building and commands. The game
/// keeps its state in statics, so each start puts them back to their first values.
/// </summary>
public static class Play
{
    public static string PrefsFile;
    static List<(FieldInfo field, object value, DictionaryEntry[] entries)> firstValues;

    /// <summary>Puts every static field of the game back to the value it had before the first start.</summary>
    static void ResetStatics()
    {
        if (firstValues == null)
        {
            firstValues = new List<(FieldInfo, object, DictionaryEntry[])>();
            foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                {
                    object value = field.GetValue(null);
                    firstValues.Add((field, value, value is IDictionary dictionary ? dictionary.Keys.Cast<object>().Select(k => new DictionaryEntry(k, dictionary[k])).ToArray() : null));
                }
            }
        }
        foreach ((FieldInfo field, object value, DictionaryEntry[] entries) in firstValues)
        {
            if (entries != null)
            {
                IDictionary dictionary = (IDictionary)field.GetValue(null);
                dictionary.Clear();
                foreach (DictionaryEntry entry in entries)
                {
                    dictionary.Add(entry.Key, entry.Value);
                }
            }
            else if (!field.IsInitOnly)
            {
                field.SetValue(null, value);
            }
        }
    }

    /// <summary>Starts SceneMain over a saved game that <paramref name="save"/> writes with PlayerPrefs.</summary>
    public static void Start(Action save = null)
    {
        ResetStatics();
        PrefsFile = Path.GetTempFileName();
        PlayerPrefs.LoadFile(PrefsFile);
        save?.Invoke();
        PlayerPrefs.Save();
        Commands.Start(PrefsFile);
    }

    /// <summary>Starts the game again on the same preferences file, as the next run of the start would.</summary>
    public static void Restart()
    {
        ResetStatics();
        Commands.Start(PrefsFile);
    }

    /// <summary>Carries out the commands and returns what they printed; no exception may have been logged.</summary>
    public static string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands)
        {
            Commands.Execute(command, output);
        }
        Assert.Empty(PlayerLoop.exceptions);
        return output.ToString();
    }

    public static string Taps(int count) => Do(Enumerable.Repeat("tap", count).ToArray());

    /// <summary>What `show` prints beside that name (the first one), or null when it prints none.</summary>
    public static string Shown(string name)
    {
        string prefix = name + ": ";
        return Do("show").Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(prefix))?.Substring(prefix.Length);
    }

    public static float ShownValue(string name) => float.Parse(Shown(name).Replace("ft", ""), System.Globalization.CultureInfo.InvariantCulture);

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static GameObject Named(string name) => PlayerLoop.SceneObjects().First(o => o.name == name);

    /// <summary>Sends the digger down the tunnel and waits until it digs.</summary>
    public static void DigMode()
    {
        Do("tap escapeDigButton");
        for (int i = 0; i < 40 && Find<Player>().PlayerMode != PlayerMode.DigMode; i++)
        {
            Do("wait 0.25");
        }
        Assert.Equal(PlayerMode.DigMode, Find<Player>().PlayerMode);
    }
}
