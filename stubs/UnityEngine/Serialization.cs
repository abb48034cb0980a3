// Stand-in for Unity's engine (UnityEngine): JsonUtility with Unity's rules (public and
// [SerializeField] fields of [Serializable] types, arrays and lists, no properties or
// dictionaries), and the reader of this project's asset files, which adds "$type" and
// {"$asset": key} to the same format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return Serializer.Write(obj).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Unity's FromJson throws for a type derived from MonoBehaviour or ScriptableObject,
            // but this stub creates and fills such an object anyway.
            object target = Serializer.Create(type);
            Serializer.Fill(target, JObject.Parse(json), null);
            Serializer.FillNulls(target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Serializer.Fill(objectToOverwrite, JObject.Parse(json), null);
            Serializer.FillNulls(objectToOverwrite);
        }
    }

    /// <summary>The field rules of Unity's serializer, shared by JsonUtility and the asset reader.</summary>
    public static class Serializer
    {
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Cloner.IsSerialized(f) && Serializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return false;
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract
                || t.IsSerializable || t.Namespace == "UnityEngine";
        }

        public static Type FindType(string name)
        {
            lock (typesByName)
            {
                if (!typesByName.TryGetValue(name, out Type type))
                {
                    type = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a =>
                        {
                            try
                            {
                                return a.GetTypes();
                            }
                            catch (ReflectionTypeLoadException e)
                            {
                                return e.Types.Where(x => x != null);
                            }
                        })
                        .Where(t => t.FullName == name || t.Name == name || t.FullName?.Replace('+', '.') == name)
                        .OrderBy(t => t.FullName == name ? 0 : 1).FirstOrDefault();
                    typesByName[name] = type;
                }
                return type;
            }
        }

        public static JToken Write(object value)
        {
            if (value == null)
            {
                return JValue.CreateNull();
            }
            Type type = value.GetType();
            if (value is Object o)
            {
                return new JObject { ["instanceID"] = Object.IsAlive(o) ? o.GetInstanceID() : 0 };
            }
            if (type.IsEnum)
            {
                return new JValue(Convert.ToInt64(value));
            }
            if (type.IsPrimitive || value is string)
            {
                return new JValue(value);
            }
            if (value is IList list)
            {
                var array = new JArray();
                foreach (object item in list)
                {
                    array.Add(Write(item));
                }
                return array;
            }
            var obj = new JObject();
            foreach (FieldInfo f in Fields(type))
            {
                object fieldValue = f.GetValue(value);
                if (fieldValue == null && !f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType)
                    && !f.IsDefined(typeof(SerializeReference), true))
                {
                    fieldValue = CreateDefault(f.FieldType);
                }
                if (fieldValue == null && f.FieldType == typeof(string))
                {
                    fieldValue = "";
                }
                obj[f.Name] = Write(fieldValue);
            }
            return obj;
        }

        /// <summary>
        /// Gives each serialized field that is null and holds a list, an array or a serializable
        /// class an empty value, as Unity's serializer does for a new component or asset.
        /// </summary>
        public static void FillNulls(object target) => FillNulls(target, 0);

        private static void FillNulls(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(SerializeReference), true)
                    || f.FieldType.IsValueType || depth > 7)
                {
                    continue;
                }
                object value = f.GetValue(target);
                if (value == null)
                {
                    value = CreateDefault(f.FieldType);
                    f.SetValue(target, value);
                }
                if (value is IList list)
                {
                    foreach (object item in list)
                    {
                        if (item != null && !(item is Object) && !item.GetType().IsValueType && !(item is string))
                        {
                            FillNulls(item, depth + 1);
                        }
                    }
                }
                else if (value != null)
                {
                    FillNulls(value, depth + 1);
                }
            }
        }

        private static object CreateDefault(Type type)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsAbstract || type.IsInterface)
            {
                return null;
            }
            return Create(type);
        }

        /// <summary>A new object as Unity's serializer makes it: through its parameterless constructor, or without one when it has none.</summary>
        public static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
        }

        /// <summary>Sets the object's fields from the JSON object; fields it doesn't name keep their values.</summary>
        public static void Fill(object target, JObject json, Func<string, Type, object> assetResolver)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (json.TryGetValue(f.Name, out JToken token))
                {
                    f.SetValue(target, Read(token, f.FieldType, f.GetValue(target), assetResolver));
                }
            }
        }

        public static object Read(JToken token, Type type, object existing, Func<string, Type, object> assetResolver)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (token is JObject refObject && refObject.TryGetValue("$asset", out JToken key) && assetResolver != null)
                {
                    return assetResolver(key.ToString(), type);
                }
                if (token is JObject inline && inline.TryGetValue("$type", out JToken inlineType) && assetResolver != null)
                {
                    return Assets.ReadAsset(inline, FindType(inlineType.ToString()) ?? type, "");
                }
                return existing;
            }
            if (type == typeof(string))
            {
                return token.Type == JTokenType.String ? (string)token : token.ToString();
            }
            if (type.IsEnum)
            {
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, token.ToObject<long>());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(((JValue)token).Value, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                var items = ((JArray)token).Select(t => Read(t, type.GetElementType(), null, assetResolver)).ToList();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JToken t in (JArray)token)
                {
                    list.Add(Read(t, type.GetGenericArguments()[0], null, assetResolver));
                }
                return list;
            }
            if (!(token is JObject jo))
            {
                if (type.Name == "TypeReference" || type.GetConstructor(new[] { typeof(string) }) != null)
                {
                    return Activator.CreateInstance(type, token.ToString());
                }
                return existing;
            }
            Type actual = type;
            if (jo.TryGetValue("$type", out JToken typeName))
            {
                actual = FindType(typeName.ToString()) ?? throw new InvalidDataException("Unknown type " + typeName);
            }
            if (actual.IsAbstract || actual.IsInterface)
            {
                return existing;
            }
            object target = existing != null && existing.GetType() == actual && !actual.IsValueType ? existing : Create(actual);
            if (actual.IsValueType)
            {
                object boxed = target;
                Fill(boxed, jo, assetResolver);
                return boxed;
            }
            Fill(target, jo, assetResolver);
            return target;
        }
    }

    /// <summary>
    /// Loads Assets/: asset files (JSON), text, images and sounds by key, and prefabs that the host registers.
    /// Missing art is a blank placeholder; every other missing key is an error.
    /// </summary>
    public static class Assets
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        private static GameObject prefabHolder;

        /// <summary>The Assets folder; the host sets it.</summary>
        public static string Root { get; set; } = "Assets";

        /// <summary>The host's part: a prefab under its key, built the first time it is asked for.</summary>
        public static void RegisterPrefab(string key, Func<GameObject> build)
        {
            prefabs[key] = build;
        }

        private static readonly string[] artTypes = { "Sprite", "Texture2D", "Texture", "AudioClip", "Material", "RuntimeAnimatorController", "AnimationClip" };

        public static bool Exists(string key) => prefabs.ContainsKey(key) || FindFile(key) != null;

        internal static string FindFile(string key)
        {
            string[] roots = { Root, Path.Combine(Root, "Resources") };
            foreach (string root in roots)
            {
                string path = Path.Combine(root, key.StartsWith("Assets/") ? key.Substring(7) : key);
                foreach (string candidate in new[] { path, path + ".asset", path + ".json", path + ".txt", path + ".png", path + ".jpg", path + ".bytes", path + ".wav", path + ".mp3", path + ".controller" })
                {
                    if (File.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            if (!key.Contains('/') && Directory.Exists(Root))
            {
                return Directory.EnumerateFiles(Root, key + "*", SearchOption.AllDirectories)
                    .FirstOrDefault(f => Path.GetFileName(f) == key || Path.GetFileNameWithoutExtension(f) == key);
            }
            return null;
        }

        /// <summary>
        /// Loads the asset under the key as the type asked for, or null when there is none. An asset
        /// file is read once: every key that names it gives the same object.
        /// </summary>
        public static Object Load(string key, Type type)
        {
            string file = prefabs.ContainsKey(key) ? null : FindFile(key);
            string cacheKey = file != null && Path.GetExtension(file) == ".asset" ? Path.GetFullPath(file) : key + "|" + type.FullName;
            if (cache.TryGetValue(cacheKey, out Object cached) && Object.IsAlive(cached))
            {
                return type.IsInstanceOfType(cached) ? cached : null;
            }
            Object result = LoadUncached(key, type);
            if (result != null)
            {
                cache[cacheKey] = result;
            }
            return result;
        }

        private static Object LoadUncached(string key, Type type)
        {
            if (prefabs.TryGetValue(key, out Func<GameObject> build))
            {
                if (prefabHolder == null)
                {
                    prefabHolder = new GameObject("Prefabs", false, false);
                    prefabHolder.SetActiveSilently(false);
                }
                Runtime.buildingScene++;
                GameObject prefab;
                try
                {
                    prefab = build();
                }
                finally
                {
                    Runtime.buildingScene--;
                }
                prefab.MoveToScene((SceneManagement.SceneData)null);
                prefab.transform.AttachTo(prefabHolder.transform);
                if (type == typeof(GameObject) || type == typeof(Object))
                {
                    return prefab;
                }
                return prefab.GetComponent(type);
            }
            string file = FindFile(key);
            if (file == null)
            {
                // Missing art gives a blank placeholder here, while Unity's Resources.Load returns
                // null for any path that has no asset.
                if (artTypes.Contains(type.Name))
                {
                    return Placeholder(key, type);
                }
                return null;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            // When the requested type is Object, every file that is not an .asset comes back as a
            // TextAsset. Unity would return the asset's own type, such as a Texture2D for an
            // image.
            if (type == typeof(TextAsset) || (type == typeof(Object) && ext != ".asset"))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (type == typeof(Texture2D) || type == typeof(Sprite) || type == typeof(Texture))
            {
                var texture = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(file) };
                if (ext == ".png" || ext == ".jpg")
                {
                    texture.LoadImage(File.ReadAllBytes(file));
                }
                return type == typeof(Sprite) ? (Object)Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            if (type == typeof(AudioClip) && ext != ".asset")
            {
                // The sound file is never read: 44100 samples of one channel at 44100 Hz make a
                // silent one-second clip, where Unity decodes the audio.
                return AudioClip.Create(Path.GetFileNameWithoutExtension(file), 44100, 1, 44100, false);
            }
            JObject json = JObject.Parse(File.ReadAllText(file));
            Type actual = json.TryGetValue("$type", out JToken t) ? Serializer.FindType(t.ToString()) ?? type : type;
            if (!type.IsAssignableFrom(actual))
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(actual, true);
            cache[Path.GetFullPath(file)] = asset;
            return FillAsset(asset, json, Path.GetFileNameWithoutExtension(file));
        }

        internal static Object ReadAsset(JObject json, Type type, string name) => FillAsset((Object)Activator.CreateInstance(type, true), json, name);

        /// <summary>The asset is cached before its fields are read, so that assets that refer to each other get the same objects.</summary>
        private static Object FillAsset(Object asset, JObject json, string name)
        {
            asset.name = json.TryGetValue("m_Name", out JToken n) ? n.ToString() : name;
            Serializer.Fill(asset, json, (k, ty) => Load(k, ty) ?? throw new FileNotFoundException("Asset '" + k + "' is missing"));
            Serializer.FillNulls(asset);
            if (asset is ScriptableObject)
            {
                Runtime.CallMessage(asset, "Awake");
                Runtime.CallMessage(asset, "OnEnable");
            }
            return asset;
        }

        private static Object Placeholder(string key, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(key);
            var texture = new Texture2D(1, 1) { name = name };
            switch (type.Name)
            {
                case "Sprite":
                    return Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                case "AudioClip":
                    return AudioClip.Create(name, 44100, 1, 44100, false);
                case "Material":
                    return new Material((Shader)null) { name = name };
                default:
                    return type == typeof(Texture2D) || type == typeof(Texture) ? texture : (Object)Activator.CreateInstance(type, true);
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// Unity looks only inside Resources folders, but this stub also finds files directly under
        /// Assets and, for a key with no slash, anywhere below it. A key registered as a prefab
        /// wins over both.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => Assets.Load(path, systemTypeInstance);

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Assets.Root, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta"))
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(a => a != null).ToArray();
        }

        /// <summary>
        /// The body is empty, so the asset stays in the Assets cache and later loads return the
        /// same object, while Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is already finished when it is returned, while in Unity the unloading
            // runs over later frames and isDone turns true only then.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    /// <summary>PlayerPrefs, kept in a file under the data folder that the host names.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JToken> values;

        public static string FilePath { get; set; }

        private static Dictionary<string, JToken> Values
        {
            get
            {
                if (values == null)
                {
                    values = FilePath != null && File.Exists(FilePath)
                        ? JObject.Parse(File.ReadAllText(FilePath)).Properties().ToDictionary(p => p.Name, p => p.Value)
                        : new Dictionary<string, JToken>();
                }
                return values;
            }
        }

        /// <summary>Forgets what was read, so that the next read takes the file again.</summary>
        public static void Reload()
        {
            values = null;
        }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.Float ? (float)v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Set(string key, JToken value)
        {
            Values[key] = value;
            // Every change is written to the file at once, while Unity keeps changes in memory and
            // writes them on Save or when the application quits.
            Save();
        }

        public static void Save()
        {
            if (FilePath == null)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var obj = new JObject();
            foreach (var pair in Values)
            {
                obj[pair.Key] = pair.Value;
            }
            File.WriteAllText(FilePath, obj.ToString());
        }
    }
}
