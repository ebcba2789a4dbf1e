// Stand-in for the Unity engine: Resources.Load with a JSON prefab and asset format, TextAsset.
//
// Files live under Resources.RootPath (default <AppContext.BaseDirectory>/Resources): <path>.json for prefabs,
// materials and ScriptableObjects, <path>.<any ext> for text assets, audio clips and textures (placeholders).
// Prefab JSON (every key optional; a loaded prefab is named after its file, as in Unity):
//   {"name": "Root", "tag": "Untagged", "layer": 0 or "LayerName", "active": true, "position": [x,y,z],
//    "rotation": [x,y,z] (local Euler degrees), "scale": [x,y,z],
//    "components": [{"type": "TypeName", "fields": {"field": value}}], "children": [{...}, {"prefab": "Path", ...}]}
//   "type": a component class name (or full name) from any loaded assembly, the game's too. Field keys: serialized
//   field names (public or [SerializeField]); for engine components the property name, kept as m_Name ("enabled",
//   "isTrigger", "size", "radius", "points", "text", "color", "fillAmount", "uvRect", "onClick", "material", ...).
// Values: numbers, strings, booleans, enum names or numbers, [x,y(,z)] vectors ([x,y,z] Euler for a Quaternion),
//   [r,g,b(,a)] colours 0..1, [x,y,w,h] rects, arrays and lists, JSON objects for [Serializable] classes, null.
// References (fields typed GameObject, Transform, a component, Material, TextAsset, ...):
//   ""          the root of this file's prefab
//   "A/B"       the object at that child path; the field type picks the GameObject, its Transform or component
//   "A/B:Type"  a component of that object by type name (for fields typed MonoBehaviour, Component, Object)
//   "res:Path"  an asset, Resources.Load(Path, field type): prefab, Material / ScriptableObject JSON, TextAsset,
//               AudioClip, Texture2D, Sprite
// Nested prefab {"prefab": "Path", "name", "tag", "layer", "active", "position", "rotation", "scale",
//   "components": [{"type", "fields"}], "children": [...]}: a copy of the prefab; given values replace its root's,
//   each component entry sets fields on the root's component of that type (added when missing), children are
//   added. References in overrides are paths from the root of the file being loaded.
// UnityEvent fields (Button "onClick"): [{"target": "A/B", "component": "Type", "method": "Name", "arg": value}];
//   without "component" the method is the GameObject's (e.g. "SetActive"); the optional "arg" is converted to the
//   method's parameter (a reference as above when it is an engine object).
// Animator "states": [{"name": "Open", "length": 0.5, "loop": false, "events": [{"time": 0.5, "function": "F",
//   "arg": value}]}]: event time in seconds from the state's start (the end when left out); the first state plays
//   when the animator is enabled.
// Material JSON: {"_Color": [r,g,b,a], "_EmissionColor": [r,g,b,a]} ("color" = "_Color").
// ScriptableObject JSON: {"field": value} ("res:" references only).
// Layer names: Resources/LayerSettings.json {"layers": {"8": "Background", "11": "Reflector"}}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine;

/// <summary>Text file asset.</summary>
public class TextAsset : Object
{
    public TextAsset() : this("") { }
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
}

/// <summary>
/// Loads assets from files under RootPath (see the format at the top of this file). Loaded prefabs are
/// templates outside the scene: they get no messages until instantiated. Results are cached per path and type.
/// </summary>
public static class Resources
{
    private static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
    private static readonly string[] audioExt = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };
    private static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };

    public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

    public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    public static Object Load(string path) => Load(path, typeof(Object));

    /// <summary>The asset at path as the given type (a component: the prefab's), or null when no file is there.</summary>
    public static Object Load(string path, Type type)
    {
        if (cache.TryGetValue((path, type), out var asset)) return asset;
        string dir = Path.GetDirectoryName(Path.Combine(RootPath, path)), stem = Path.GetFileName(path);
        var files = Directory.Exists(dir) ? Directory.GetFiles(dir, stem + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f, StringComparer.Ordinal).ToList() : new List<string>();
        string json = files.FirstOrDefault(f => f.EndsWith(".json")), other = files.FirstOrDefault(f => !f.EndsWith(".json"));
        if (type == typeof(Object))
        {
            string ext = Path.GetExtension(other ?? "").ToLowerInvariant();
            asset = files.Count == 0 ? null : Load(path, json != null ? typeof(GameObject) : audioExt.Contains(ext) ? typeof(AudioClip) : imageExt.Contains(ext) ? typeof(Texture2D) : typeof(TextAsset));
        }
        else if (typeof(Component).IsAssignableFrom(type)) asset = (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
        else if ((asset = Create(type, json, other)) != null) asset.name = stem;
        if (asset != null) cache[(path, type)] = asset;
        return asset;
    }

    private static Object Create(Type type, string json, string other)
    {
        if (type == typeof(GameObject)) return json == null ? null : PrefabLoader.LoadPrefab(json);
        if (type == typeof(Material)) return json == null ? null : PrefabLoader.LoadMaterial(json);
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return json == null ? null : PrefabLoader.LoadScriptable(json, type);
        if (type == typeof(TextAsset)) return (other ?? json) == null ? null : new TextAsset(File.ReadAllText(other ?? json));
        if (other == null) return null;
        if (type == typeof(AudioClip)) return new AudioClip();
        if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1);
        return type == typeof(Sprite) ? new Sprite() : null;
    }

    /// <summary>Nothing to free here.</summary>
    public static void UnloadUnusedAssets() { }
}

/// <summary>Builds prefabs and assets from their JSON (format at the top of this file).</summary>
internal static class PrefabLoader
{
    private static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
    private static Dictionary<string, Type> types;

    internal static GameObject LoadPrefab(string file)
    {
        using var doc = Parse(file);
        var pending = new List<(object, JsonElement)>();
        var root = Build(doc.RootElement, pending, file);
        foreach (var (target, fields) in pending) ApplyFields(target, fields, root, file);
        return root;
    }

    internal static Material LoadMaterial(string file)
    {
        using var doc = Parse(file);
        var m = new Material();
        foreach (var p in doc.RootElement.EnumerateObject())
        {
            m.SetColor(p.Name == "color" ? "_Color" : p.Name, (Color)Value(p.Value, typeof(Color), null, file));
        }
        return m;
    }

    internal static ScriptableObject LoadScriptable(string file, Type type)
    {
        using var doc = Parse(file);
        var so = ScriptableObject.CreateInstance(type);
        ApplyFields(so, doc.RootElement, null, file);
        return so;
    }

    private static JsonDocument Parse(string file)
    {
        try
        {
            return JsonDocument.Parse(File.ReadAllText(file), options);
        }
        catch (JsonException e)
        {
            throw new InvalidDataException($"{file}: {e.Message}", e);
        }
    }

    private static GameObject Build(JsonElement e, List<(object, JsonElement)> pending, string file)
    {
        GameObject go;
        if (e.TryGetProperty("prefab", out var pp))
        {
            var template = Resources.Load<GameObject>(pp.GetString()) ?? throw new InvalidDataException($"{file}: prefab '{pp.GetString()}' not found");
            go = Object.CloneHierarchy(template, new Dictionary<Object, Object>(), true);
        }
        else
        {
            go = new GameObject("GameObject", true);
        }
        if (e.TryGetProperty("name", out var v)) go.name = v.GetString();
        if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
        if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
        if (e.TryGetProperty("active", out v)) go.activeSelfRaw = v.GetBoolean();
        if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Value(v, typeof(Vector3), null, file);
        if (e.TryGetProperty("rotation", out v)) go.transform.localRotation = (Quaternion)Value(v, typeof(Quaternion), null, file);
        if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Value(v, typeof(Vector3), null, file);
        if (e.TryGetProperty("components", out v))
        {
            var claimed = new HashSet<Component>();
            foreach (var c in v.EnumerateArray())
            {
                Type t = FindType(c.GetProperty("type").GetString(), file);
                Component comp = go.components.FirstOrDefault(x => x.GetType() == t && !claimed.Contains(x)) ?? go.AddComponentRaw(t);
                claimed.Add(comp);
                if (c.TryGetProperty("fields", out var f)) pending.Add((comp, f));
            }
        }
        if (e.TryGetProperty("children", out v))
        {
            foreach (var c in v.EnumerateArray()) Build(c, pending, file).transform.SetParentRaw(go.transform, false);
        }
        return go;
    }

    /// <summary>A Component type by name (or full name) from the loaded assemblies.</summary>
    internal static Type FindType(string name, string file)
    {
        if (types == null || !types.ContainsKey(name))
        {
            types = new Dictionary<string, Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(t => t != null).ToArray(); }
                foreach (var t in all.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
                {
                    types.TryAdd(t.FullName, t);
                    types.TryAdd(t.Name, t);
                }
            }
        }
        return types.TryGetValue(name, out var found) ? found : throw new InvalidDataException($"{file}: no component type '{name}'");
    }

    private static void ApplyFields(object target, JsonElement fields, GameObject root, string file)
    {
        foreach (var p in fields.EnumerateObject())
        {
            FieldInfo f = Serialization.Find(target.GetType(), p.Name) ?? throw new InvalidDataException($"{file}: {target.GetType().Name} has no serialized field '{p.Name}'");
            f.SetValue(target, Value(p.Value, f.FieldType, root, file));
        }
    }

    /// <summary>Converts a JSON value to a field of type t (references resolve from root).</summary>
    private static object Value(JsonElement v, Type t, GameObject root, string file)
    {
        if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
        if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        if (t == typeof(bool)) return v.GetBoolean();
        if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
        if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
        if (t == typeof(object))
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.String: return v.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return v.TryGetInt32(out int i) ? i : (object)v.GetSingle();
            }
        }
        if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion))
        {
            var n = v.EnumerateArray().Select(x => x.GetSingle()).Concat(Enumerable.Repeat(0f, 4)).ToArray();
            if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
            if (t == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            return new Color(n[0], n[1], n[2], v.GetArrayLength() > 3 ? n[3] : 1f);
        }
        if (typeof(Object).IsAssignableFrom(t)) return Ref(v.GetString(), t, root, file);
        if (typeof(UnityEventBase).IsAssignableFrom(t))
        {
            var ev = (UnityEventBase)Activator.CreateInstance(t);
            foreach (var call in v.EnumerateArray()) ev.persistentCalls.Add(Call(call, root, file));
            return ev;
        }
        if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
            foreach (var x in v.EnumerateArray()) list.Add(Value(x, et, root, file));
            if (!t.IsArray) return list;
            var arr = Array.CreateInstance(et, list.Count);
            list.CopyTo(arr, 0);
            return arr;
        }
        if (Serialization.IsSerializable(t) && v.ValueKind == JsonValueKind.Object)
        {
            object o = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            ApplyFields(o, v, root, file);
            return o;
        }
        throw new InvalidDataException($"{file}: cannot read {v.GetRawText()} as {t.Name}");
    }

    /// <summary>A reference: "res:Path", "" (root), "A/B" or "A/B:Type".</summary>
    private static Object Ref(string s, Type t, GameObject root, string file)
    {
        if (s.StartsWith("res:"))
        {
            return Resources.Load(s.Substring(4), t) ?? throw new InvalidDataException($"{file}: asset '{s}' not found as {t.Name}");
        }
        if (root == null) throw new InvalidDataException($"{file}: reference '{s}' needs a prefab");
        int colon = s.LastIndexOf(':');
        string path = colon >= 0 ? s.Substring(0, colon) : s;
        Transform tr = path == "" ? root.transform : root.transform.Find(path);
        if (tr == null) throw new InvalidDataException($"{file}: no object at path '{path}'");
        Object o;
        if (colon >= 0) o = tr.gameObject.GetComponent(FindType(s.Substring(colon + 1), file));
        else if (t == typeof(GameObject) || t == typeof(Object)) o = tr.gameObject;
        else o = tr.gameObject.GetComponent(t);
        if (o == null || !t.IsInstanceOfType(o)) throw new InvalidDataException($"{file}: '{s}' has no {t.Name}");
        return o;
    }

    private static PersistentCall Call(JsonElement e, GameObject root, string file)
    {
        string target = e.TryGetProperty("target", out var tv) ? tv.GetString() : "";
        bool hasComp = e.TryGetProperty("component", out var cv) && cv.ValueKind == JsonValueKind.String;
        Object o = hasComp ? Ref(target + ":" + cv.GetString(), typeof(Component), root, file) : Ref(target, typeof(GameObject), root, file);
        string method = e.GetProperty("method").GetString();
        bool hasArg = e.TryGetProperty("arg", out var av);
        var m = PersistentCall.FindMethod(o, method, hasArg) ?? throw new InvalidDataException($"{file}: {o.GetType().Name} has no method {method}");
        object arg = hasArg ? Value(av, m.GetParameters()[0].ParameterType, root, file) : null;
        return new PersistentCall { target = o, methodName = method, argument = arg, hasArgument = hasArg };
    }
}
