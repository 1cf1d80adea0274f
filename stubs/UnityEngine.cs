// Stand-in for the Unity engine: objects, components, frames, prefabs, PlayerPrefs, Application and
// the rest that the game's scripts call. Host.RunFrame runs one frame and Host.Clear empties the scene.
// Destroy and LoadScene take effect at once rather than at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(d * a.x, d * a.y, d * a.z); }
    }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public override bool Equals(object other) { return other is Object o && this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        /// <summary>A new GameObject in the scene holding fresh components of the original's types.</summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            var source = (GameObject)original;
            var clone = new GameObject(source.name + "(Clone)");
            clone.transform.SetParent(parent);
            // Only component types are copied, with fresh field values and no children; Unity's
            // Instantiate clones the whole hierarchy with its serialized values.
            foreach (var component in source.components.ToArray())
            {
                var type = component.GetType();
                if (!clone.components.Exists(c => c.GetType() == type)) clone.AddComponent(type);
            }
            clone.SetActive(source.activeSelf);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (!obj) return;
            var component = obj as Component;
            if (component != null && !(component is Transform))
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            var go = component != null ? component.gameObject : (GameObject)obj;
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            go.transform.SetParent(null);
            GameObject.scene.Remove(go);
            // No OnDisable or OnDestroy message is sent here, while Unity sends both to the
            // destroyed object's scripts.
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var component = target as Component;
            (component != null ? component.gameObject : (GameObject)target).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Count > 0 ? all[0] : null;
        }

        public static List<T> FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).ConvertAll(o => (T)o); }

        static List<Object> FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.scene.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
            }
            return found;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static bool loadingPrefab;
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool inScene;
        bool active = true;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            inScene = !loadingPrefab;
            if (inScene) scene.Add(this);
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool enabling = value && !active;
            active = value;
            // Deactivating sends no OnDisable and child objects get no message, whereas Unity
            // sends OnEnable and OnDisable through the whole hierarchy that changes state.
            if (enabling && inScene) SendMessage("OnEnable");
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// Adds what RequireComponent asks first, gives each empty serialized GameObject, Transform or
        /// Component field a blank child named after the field, then runs Awake and OnEnable.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            for (var t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    bool objectField = field.FieldType == typeof(GameObject) || field.FieldType.IsSubclassOf(typeof(Component));
                    if (!serialized || !objectField || field.GetValue(component) != null) continue;
                    // Unity leaves such a field null when the component is added at run time.
                    var blank = new GameObject(field.Name);
                    blank.transform.SetParent(transform);
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? blank
                        : field.FieldType == typeof(Transform) ? blank.transform : (object)blank.AddComponent(field.FieldType));
                }
            }
            if (inScene && activeInHierarchy)
            {
                component.Call("Awake");
                component.Call("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }

        /// <summary>
        /// The name must match whole; Unity's Find also walks a path written with slashes.
        /// </summary>
        public static GameObject Find(string name) { return scene.Find(go => go.name == name && go.activeInHierarchy); }

        public void SendMessage(string methodName)
        {
            // A message that no component handles passes silently; Unity's default SendMessage
            // logs an error when nothing receives it.
            foreach (var component in components.ToArray()) component.Call(methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        internal bool started;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal void Call(string methodName)
        {
            if (destroyed) return;
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null) return;
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public void SetParent(Transform p)
        {
            // localPosition is left unchanged; Unity's one-argument SetParent keeps the world
            // position and adjusts the local one.
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
        }

        public void Rotate(Vector3 eulers) { localEulerAngles = localEulerAngles + eulers; }
    }

    public class MonoBehaviour : Component
    {
        List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>Runs the routine to its first yield; Host.RunFrame steps it once a frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add(routine);
        }

        internal void StepCoroutines()
        {
            foreach (var routine in coroutines.ToArray())
            {
                var operation = routine.Current as AsyncOperation;
                if (destroyed || (operation != null && !operation.isDone)) continue;
                if (!routine.MoveNext()) coroutines.Remove(routine);
            }
        }
    }

    public class AsyncOperation
    {
        internal Task task;
        public bool isDone { get { return task.IsCompleted; } }
    }

    public static class Host
    {
        /// <summary>One frame: Start where it has not run, then Update, then each coroutine's step.</summary>
        public static void RunFrame()
        {
            var live = new List<Component>();
            foreach (var go in GameObject.scene.ToArray())
            {
                if (go.activeInHierarchy) live.AddRange(go.components);
            }
            foreach (var c in live)
            {
                if (c.started) continue;
                c.started = true;
                c.Call("Start");
            }
            foreach (var c in live) c.Call("Update");
            foreach (var c in live)
            {
                var behaviour = c as MonoBehaviour;
                if (behaviour != null) behaviour.StepCoroutines();
            }
        }

        public static void Clear()
        {
            foreach (var go in GameObject.scene.ToArray()) Object.Destroy(go);
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// Any active camera is returned; Unity returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    /// <summary>The default clip loops until stopped; a named clip plays once and ends on the next frame.</summary>
    public class Animation : Component
    {
        string playing;
        bool once;

        public bool isPlaying { get { return playing != null; } }

        public bool Play() { playing = string.Empty; once = false; return true; }

        /// <summary>
        /// Any name is accepted; Unity returns false and plays nothing for a clip the component
        /// does not hold.
        /// </summary>
        public bool Play(string animation) { playing = animation; once = true; return true; }

        public bool IsPlaying(string animation) { return playing == animation; }

        public void Stop() { playing = null; }

        void Update()
        {
            if (once) playing = null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// A settable field that stays true until changed; in Unity it is read-only and turns false
        /// when the clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play() { isPlaying = clip != null; }

        /// <summary>
        /// Plays nothing and leaves isPlaying as it was; Unity plays the clip over whatever is
        /// already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab holding the MonoBehaviour type of that name where there is one, else a blank
        /// one; it is not in the scene until it is instantiated.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject.loadingPrefab = true;
            try
            {
                var prefab = new GameObject(path);
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // A path naming no type still yields a blank prefab; Unity returns null for a
                    // path with no asset.
                    var type = assembly.GetType(path);
                    if (type != null && type.IsSubclassOf(typeof(MonoBehaviour))) prefab.AddComponent(type);
                }
                return prefab;
            }
            finally
            {
                GameObject.loadingPrefab = false;
            }
        }

        /// <summary>Any other asset (a sound) is blank.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            var asset = new T();
            asset.name = path;
            return asset;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values last only as long as the process; Unity keeps PlayerPrefs between runs.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) { ints[key] = value; }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void DeleteAll() { ints.Clear(); }
    }

    public enum SystemLanguage { English, Japanese, Unknown }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return language == "ja" ? SystemLanguage.Japanese : language == "en" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
                    : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static string persistentDataPath { get { return Path.Combine(AppContext.BaseDirectory, "persistentData"); } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields, public properties are also written and read; Unity's JsonUtility
        /// handles only serializable fields.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Destroys what DontDestroyOnLoad did not keep, then raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in GameObject.scene.ToArray())
            {
                if (go.transform.parent == null && !go.kept) Object.Destroy(go);
            }
            active.name = sceneName;
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }
    }
}
