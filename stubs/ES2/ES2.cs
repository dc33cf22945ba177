// Stand-in for Easy Save 2 (ES2): a key/value store kept in es2.json in Application.persistentDataPath, written on
// every change and read again when the engine is reset (a restart), so a value loads back as it was saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES2
{
    static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();

    /// <summary>Public fields and properties, as Unity serializes them; [NonSerialized] fields are left out.</summary>
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        IncludeFields = true,
        IgnoreReadOnlyProperties = true,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { LeaveOutNonSerialized } },
    };

    static ES2()
    {
        Engine.Resetting += Read;
        Read();
    }

    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "es2.json"); } }

    static void LeaveOutNonSerialized(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object) return;
        for (int i = info.Properties.Count - 1; i >= 0; i--)
            if (info.Properties[i].AttributeProvider is FieldInfo f && f.IsNotSerialized) info.Properties.RemoveAt(i);
    }

    static void Read()
    {
        _values = File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
            : new Dictionary<string, JsonElement>();
    }

    static void Write()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
    }

    public static void Save<T>(T param, string identifier)
    {
        _values[identifier] = JsonSerializer.SerializeToElement(param, Options);
        Write();
    }

    public static T Load<T>(string identifier)
    {
        if (!_values.TryGetValue(identifier, out JsonElement value))
            throw new KeyNotFoundException("ES2: no data saved under the key '" + identifier + "'.");
        return value.Deserialize<T>(Options);
    }

    public static bool Exists(string identifier)
    {
        return _values.ContainsKey(identifier);
    }

    public static void Delete(string identifier)
    {
        if (_values.Remove(identifier)) Write();
    }
}
