// Stand-in for the Unity engine's services (UnityEngine): Time, Debug, Application, Screen,
// Resources and TextAsset, JsonUtility, PlayerPrefs, Input and touches, Camera, and the Android
// bridge classes (AndroidJavaClass/AndroidJavaObject, which print each call to the activity and
// answer nothing: the activity's answers come back through SendMessage).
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
    // Every frame is a fixed 1/60 s step of real time, scaled by timeScale for game time.
    public static class Time
    {
        public const float FrameStep = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int renderedFrameCount { get; private set; }

        internal static void Advance()
        {
            // deltaTime here is always the fixed 1/60 s times timeScale, so game code sees exactly
            // the same step every frame; Unity measures each frame's real duration instead.
            deltaTime = FrameStep * timeScale;
            time += deltaTime;
            realtimeSinceStartup += FrameStep;
            renderedFrameCount++;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarningFormat(string format, params object[] args) => Console.Error.WriteLine(format, args);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public enum SystemLanguage
    {
        Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Spanish, Unknown
    }

    public enum RuntimePlatform
    {
        Android, IPhonePlayer, OSXPlayer
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// A relative folder, so saves land under the process's working directory; Unity gives an
        /// absolute per-application path on the device.
        /// </summary>
        public static string persistentDataPath = "save";
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Always reports a local-network connection, whereas Unity reflects the device's real
        /// connectivity.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "zh":
                        return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Only prints the address; Unity opens it in the system browser or app.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed to a portrait 1080 by 1920 screen and writable here; Unity reports the device's
        /// current resolution through read-only properties.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class AsyncOperation
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();

        static string Root => Path.Combine(Application.dataPath, "Resources");

        // Registers a prefab the way the project's Resources folder holds it.
        public static void Register(string path, GameObject prefab)
        {
            Engine.MakeAsset(prefab);
            s_Prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            if (!s_Prefabs.TryGetValue(path, out Object prefab))
            {
                return null;
            }
            return prefab as T ?? ((GameObject)prefab).GetComponent<T>();
        }

        // One sprite a placeholder image in the folder, named after the file.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(dir))
            {
                return new T[0];
            }
            // Any T other than Sprite, or a missing folder, yields an empty array here, whereas
            // Unity returns every asset of that type under the path.
            return Directory.GetFiles(dir, "*.png").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    // Public and [SerializeField] fields only, never properties, as Unity's JsonUtility does.
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return ToToken(obj).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromToken(JToken.Parse(json), typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField")) && !f.IsNotSerialized && !f.IsInitOnly);
        }

        static JToken ToToken(object value)
        {
            switch (value)
            {
                case null:
                    return JValue.CreateNull();
                case string s:
                    return new JValue(s);
                case Enum e:
                    return new JValue(Convert.ToInt32(e));
                case IList list:
                    return new JArray(list.Cast<object>().Select(ToToken));
            }
            if (value.GetType().IsPrimitive || value is decimal)
            {
                return new JValue(value);
            }
            // Nested objects are written whatever their class; Unity writes a field of a custom
            // class only when that class is marked Serializable.
            JObject obj = new JObject();
            foreach (FieldInfo f in Fields(value.GetType()))
            {
                obj[f.Name] = ToToken(f.GetValue(value));
            }
            return obj;
        }

        static object FromToken(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null)
            {
                return null;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, token.Value<int>());
            }
            if (type == typeof(string) || type.IsPrimitive)
            {
                return token.ToObject(type);
            }
            if (type.IsArray)
            {
                JArray items = (JArray)token;
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(FromToken(items[i], type.GetElementType()), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in (JArray)token)
                {
                    list.Add(FromToken(item, type.GetGenericArguments()[0]));
                }
                return list;
            }
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Fields(type))
            {
                if (((JObject)token).TryGetValue(f.Name, out JToken fieldToken))
                {
                    f.SetValue(result, FromToken(fieldToken, f.FieldType));
                }
            }
            return result;
        }
    }

    // Kept in PlayerPrefs.json under the persistent data path.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        }

        static void Write(Dictionary<string, int> prefs)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs));
        }

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            // Each SetInt rewrites the file at once, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            Write(prefs);
        }

        public static void DeleteAll() => Write(new Dictionary<string, int>());
    }

    public enum TouchPhase
    {
        Began, Stationary, Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // Touches are fed in by the player: a touch begins, is held for some frames, then ends.
    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();

        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index) => s_Touches[index];

        public static void SetTouches(IEnumerable<Touch> touches)
        {
            s_Touches.Clear();
            s_Touches.AddRange(touches);
        }
    }

    // An orthographic camera looking along +z; it maps screen pixels to world points and back.
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();
        public float orthographicSize = 5f;

        public Camera()
        {
            s_Cameras.Add(this);
        }

        /// <summary>
        /// Picks the first constructed camera that is active and enabled, ignoring tags, whereas
        /// Unity's Camera.main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => s_Cameras.FirstOrDefault(c => c != null && c.isActiveAndEnabled);

        float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f, (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(position);
            return new Ray(new Vector3(origin.x, origin.y, transform.position.z), Vector3.forward);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            // Nothing reaches Java in this stub: the call is only printed and no result comes
            // back.
            Console.WriteLine(("Android <- " + methodName + " " + string.Join(" ", args ?? new object[0])).TrimEnd());
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(m_ClassName + "." + fieldName);
        }

        // No Java reference is held here, so there is nothing to release.
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
