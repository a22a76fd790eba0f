// Stand-in for UnityEngine (Unity engine): assets and stored data. Resources.Load reads the data files copied
// into Resources/ beside the program (a TextAsset from p.json, p.txt or p.bytes; a ScriptableObject filled from
// p.json the way JsonUtility fills one); art is engine content: sprites, materials and prefabs load as null, a
// sound as a blank AudioClip with its name.
// JsonUtility hands on to Newtonsoft.Json with Unity's rules; PlayerPrefs live in one JSON file,
// playerprefs.json, under Application.persistentDataPath, written by Save and by Player.Quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string mText;

        internal TextAsset(string text)
        {
            mText = text ?? "";
        }

        public string text
        {
            get { return mText; }
        }

        public override string ToString()
        {
            return mText;
        }
    }

    // Art: nothing is drawn, so a sprite only holds its size.
    public sealed class Sprite : Object
    {
        /// <summary>
        /// Nothing in this stub sets these fields, so rect and pixelsPerUnit always read as zero. A
        /// Unity sprite takes them from its texture and import settings.
        /// </summary>
        private readonly Rect mRect;
        private readonly float mPixelsPerUnit;

        public Rect rect
        {
            get { return mRect; }
        }

        public float pixelsPerUnit
        {
            get { return mPixelsPerUnit; }
        }
    }

    public class Material : Object
    {
        // Nothing is drawn: a shader value goes nowhere.
        public void SetFloat(string name, float value)
        {
        }
    }

    public class AssetBundle : Object
    {
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string tKey = typeof(T).FullName + ":" + path.Replace('\\', '/').ToLowerInvariant();
            Object tLoaded;
            if (sLoaded.TryGetValue(tKey, out tLoaded) && Object.IsAlive(tLoaded))
            {
                return (T)tLoaded;
            }
            tLoaded = null;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                string tFile = FindFile(path, ".json", ".txt", ".bytes");
                if (tFile != null)
                {
                    tLoaded = new TextAsset(File.ReadAllText(tFile));
                }
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
            {
                string tFile = FindFile(path, ".json");
                if (tFile != null)
                {
                    ScriptableObject tObject = ScriptableObject.CreateInstance(typeof(T));
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(tFile), tObject);
                    tLoaded = tObject;
                }
            }
            else if (typeof(T) == typeof(AudioClip))
            {
                // A clip is made for any path, whether or not a file exists, and it holds no
                // samples. Unity returns null when no asset is found at the path.
                tLoaded = new AudioClip();
            }
            if (tLoaded == null)
            {
                return null;
            }
            tLoaded.name = Path.GetFileName(path);
            sLoaded[tKey] = tLoaded;
            return (T)tLoaded;
        }

        /// <summary>
        /// This only drops the cache entry, so the next Load of that path builds a new object.
        /// Unity unloads the asset itself from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> tPair in sLoaded)
            {
                if (ReferenceEquals(tPair.Value, assetToUnload))
                {
                    sLoaded.Remove(tPair.Key);
                    return;
                }
            }
        }

        internal static void Reset()
        {
            sLoaded.Clear();
        }

        // Resources/<path><extension> beside the program; names compared without case, like Unity.
        private static string FindFile(string pPath, params string[] pExtensions)
        {
            string tDir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] tParts = pPath.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < tParts.Length - 1 && tDir != null; i++)
            {
                tDir = Match(Directory.Exists(tDir) ? Directory.GetDirectories(tDir) : new string[0], tParts[i]);
            }
            if (tDir == null || tParts.Length == 0)
            {
                return null;
            }
            string[] tFiles = Directory.GetFiles(tDir);
            foreach (string tExtension in pExtensions)
            {
                string tFile = Match(tFiles, tParts[tParts.Length - 1] + tExtension);
                if (tFile != null)
                {
                    return tFile;
                }
            }
            return null;
        }

        private static string Match(string[] pEntries, string pName)
        {
            string tFound = null;
            foreach (string tEntry in pEntries)
            {
                string tName = Path.GetFileName(tEntry);
                if (tName == pName)
                {
                    return tEntry;
                }
                if (tFound == null && string.Equals(tName, pName, StringComparison.OrdinalIgnoreCase))
                {
                    tFound = tEntry;
                }
            }
            return tFound;
        }
    }

    public static class JsonUtility
    {
        // Unity's rules: the fields Unity serializes (public or [SerializeField]), no properties; missing
        // fields keep their defaults; lists and arrays are replaced; engine object references are left alone;
        // afterwards no serialized string, list, array or [Serializable] class field is null.
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> tMembers = new List<MemberInfo>();
                HashSet<string> tNames = new HashSet<string>();
                foreach (FieldInfo tField in Cloner.SerializedFields(objectType))
                {
                    if (!IsEngineReference(tField.FieldType) && tNames.Add(tField.Name))
                    {
                        tMembers.Add(tField);
                    }
                }
                return tMembers;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty tProperty = base.CreateProperty(member, memberSerialization);
                tProperty.Readable = true;
                tProperty.Writable = true;
                tProperty.Ignored = false;
                return tProperty;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract tContract = base.CreateObjectContract(objectType);
                tContract.MemberSerialization = MemberSerialization.Fields;
                return tContract;
            }

            private static bool IsEngineReference(Type pType)
            {
                if (pType.IsArray)
                {
                    return IsEngineReference(pType.GetElementType());
                }
                if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return IsEngineReference(pType.GetGenericArguments()[0]);
                }
                return typeof(Object).IsAssignableFrom(pType);
            }
        }

        private static readonly JsonSerializerSettings sSettings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        /// <summary>
        /// There is no type check here. Unity's FromJson refuses a MonoBehaviour or
        /// ScriptableObject type and leaves those to FromJsonOverwrite.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            T tResult = JsonConvert.DeserializeObject<T>(json, sSettings);
            Cloner.FillSerializedNulls(tResult, 0);
            return tResult;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, sSettings);
            Cloner.FillSerializedNulls(objectToOverwrite, 0);
        }
    }

    // Keys hold an int or a string (a float read from the file stays a float); reading a key as another kind
    // gives the default.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unlike Unity's PlayerPrefs, this class has no GetFloat, SetFloat, HasKey, DeleteKey or
        /// DeleteAll. A float read from the file cannot be read back through it, since GetInt and
        /// GetString give their default for it.
        /// </summary>
        private const string FILE_NAME = "playerprefs.json";
        private static Dictionary<string, object> sValues;
        private static string sLoadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
        }

        // Loaded again whenever Application.persistentDataPath points at another folder.
        private static Dictionary<string, object> Values
        {
            get
            {
                string tPath = FilePath;
                if (sValues == null || sLoadedFrom != tPath)
                {
                    sValues = Load(tPath);
                    sLoadedFrom = tPath;
                }
                return sValues;
            }
        }

        private static Dictionary<string, object> Load(string pPath)
        {
            Dictionary<string, object> tValues = new Dictionary<string, object>();
            if (!File.Exists(pPath))
            {
                return tValues;
            }
            JObject tRoot = JObject.Parse(File.ReadAllText(pPath));
            foreach (KeyValuePair<string, JToken> tPair in tRoot)
            {
                switch (tPair.Value.Type)
                {
                    case JTokenType.Integer:
                        tValues[tPair.Key] = tPair.Value.Value<int>();
                        break;
                    case JTokenType.Float:
                        tValues[tPair.Key] = tPair.Value.Value<float>();
                        break;
                    case JTokenType.String:
                        tValues[tPair.Key] = tPair.Value.Value<string>();
                        break;
                }
            }
            return tValues;
        }

        internal static void Reload()
        {
            sValues = null;
            sLoadedFrom = null;
        }

        private static T Get<T>(string pKey, T pDefault)
        {
            object tValue;
            if (Values.TryGetValue(pKey, out tValue) && tValue is T)
            {
                return (T)tValue;
            }
            return pDefault;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static void Save()
        {
            if (sValues == null)
            {
                return;
            }
            string tPath = sLoadedFrom;
            Directory.CreateDirectory(Path.GetDirectoryName(tPath));
            JObject tRoot = new JObject();
            foreach (KeyValuePair<string, object> tPair in sValues)
            {
                tRoot[tPair.Key] = JToken.FromObject(tPair.Value);
            }
            string tTemp = tPath + ".tmp";
            File.WriteAllText(tTemp, tRoot.ToString(Formatting.Indented));
            File.Move(tTemp, tPath, true);
        }
    }
}
