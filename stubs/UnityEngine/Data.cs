// Stand-in for the Unity engine's data services: JsonUtility over serialised fields, PlayerPrefs
// kept in a JSON file under Application.persistentDataPath, and Resources (host-registered
// assets, else Resources/<path>.json beside the program read into a ScriptableObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Only the compact form is written. Unity's prettyPrint overload of ToJson and its
        /// FromJson have no counterpart here.
        /// </summary>
        public static string ToJson(object obj) => Write(obj).ToJsonString();

        /// <summary>Only the fields present in the JSON are set.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
            => Fill(JsonNode.Parse(json) as JsonObject, objectToOverwrite, null);

        static JsonNode Write(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case Enum e: return JsonValue.Create(Convert.ToInt64(e));
                case IConvertible c when value.GetType().IsPrimitive: return JsonValue.Create(c.ToInt64(null));
                case IEnumerable list:
                    var arr = new JsonArray();
                    foreach (var item in list) arr.Add(Write(item));
                    return arr;
            }
            var o = new JsonObject();
            foreach (var f in EngineLoop.SerializedFields(value.GetType()))
                if (!typeof(Object).IsAssignableFrom(f.FieldType)) o[f.Name] = Write(f.GetValue(value));
            return o;
        }

        /// <summary>
        /// resolve, where given, turns a string held where the field wants an engine object into
        /// that object (Resources reads asset references this way).
        /// </summary>
        internal static void Fill(JsonObject json, object target, Func<string, Type, Object> resolve)
        {
            if (json == null) return;
            foreach (var f in EngineLoop.SerializedFields(target.GetType()))
                if (json.TryGetPropertyValue(f.Name, out var node))
                    f.SetValue(target, Read(node, f.FieldType, f.GetValue(target), resolve));
        }

        static object Read(JsonNode node, Type type, object current, Func<string, Type, Object> resolve)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return resolve != null && node is JsonValue v && v.TryGetValue(out string path) ? resolve(path, type) : current;
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, (long)node.GetValue<double>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray)
            {
                var items = node.AsArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Read(items[i], type.GetElementType(), null, resolve), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in node.AsArray()) list.Add(Read(item, type.GetGenericArguments()[0], null, resolve));
                return list;
            }
            var obj = current ?? Activator.CreateInstance(type, true);
            Fill(node as JsonObject, obj, resolve);
            return obj;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only string and int values are held. Unity's GetFloat, SetFloat, HasKey and DeleteKey
        /// have no counterpart here.
        /// </summary>
        static Dictionary<string, object> store;
        static string storePath;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (store != null) Save(); };
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Store
        {
            get
            {
                var path = FilePath;
                if (store != null && path == storePath) return store;
                storePath = path;
                store = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
                        store[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                return store;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetString(string key, string value) => Store[key] = value;
        public static void SetInt(string key, int value) => Store[key] = value;
        public static void DeleteAll() => Store.Clear();

        public static void Save()
        {
            var data = Store;
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            File.WriteAllText(storePath, JsonSerializer.Serialize(data));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Stand-in only: the host registers a prefab or asset under a Resources path.</summary>
        public static void Register(string path, Object asset) => registered[path] = EngineLoop.MarkAsset(asset);

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>The same object for the same path; nothing there gives null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var asset))
                return systemTypeInstance.IsInstanceOfType(asset) ? asset
                    : asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
            if (loaded.TryGetValue(path, out var done)) return done;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) return null;
            var so = ScriptableObject.CreateInstance(systemTypeInstance);
            so.name = Path.GetFileName(path);
            loaded[path] = so;
            JsonUtility.Fill(JsonNode.Parse(File.ReadAllText(file)) as JsonObject, so, Load);
            return so;
        }

        /// <summary>The live objects of the type, active or not.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Assets and registered prefabs are left out here, while Unity's FindObjectsOfTypeAll
            // also returns loaded assets and hidden objects.
            var found = EngineLoop.LiveObjects.SelectMany(o => o.components.Cast<Object>().Prepend(o))
                .Where(o => !o.destroyed && type.IsInstanceOfType(o)).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }

        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
        }
    }
}
