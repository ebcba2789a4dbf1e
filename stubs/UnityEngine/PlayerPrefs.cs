// Stand-in for the Unity engine: PlayerPrefs (kept in <persistentDataPath>/PlayerPrefs.json) and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine;

/// <summary>
/// Saved settings: string, int and float keys in memory, read from the file at first use and written by Save.
/// File: {"strings": {...}, "ints": {...}, "floats": {...}}.
/// </summary>
public static class PlayerPrefs
{
    private class Store
    {
        public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
    }

    private static Store store;

    /// <summary>
    /// Values live in a PlayerPrefs.json file under persistentDataPath in this stub, unlike Unity,
    /// which keeps them in platform storage such as the Windows registry or a macOS plist file.
    /// </summary>
    private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    private static Store Data
    {
        get
        {
            if (store == null)
            {
                store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
            }
            return store;
        }
    }

    /// <summary>
    /// Forgets the values in memory, so the next use reads the file again (EngineHost.UnloadScene calls it).
    /// </summary>
    internal static void Forget() { store = null; }

    private static void Remove(string key)
    {
        Data.strings.Remove(key);
        Data.ints.Remove(key);
        Data.floats.Remove(key);
    }

    public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; }
    public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
    public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }
    public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
    public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
    public static bool HasKey(string key) => Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key);
    public static void DeleteKey(string key) => Remove(key);
    public static void DeleteAll() { store = new Store(); }

    /// <summary>Writes the values to the file.</summary>
    public static void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
    }
}

/// <summary>
/// JSON of an object's serialized fields (public and [SerializeField]; properties are left out), on System.Text.Json.
/// </summary>
public static class JsonUtility
{
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
    };

    private static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(options) { WriteIndented = true };

    private static void FieldsOnly(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object) return;
        if (info.CreateObject == null && !info.Type.IsAbstract) info.CreateObject = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(info.Type);
        info.Properties.Clear();
        foreach (var f in Serialization.Fields(info.Type))
        {
            var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
            p.Get = f.GetValue;
            p.Set = f.SetValue;
            info.Properties.Add(p);
        }
    }

    public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options);

    public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

    public static object FromJson(string json, Type type)
    {
        if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
        return JsonSerializer.Deserialize(json, type, options);
    }
}
