// Stand-in for the Unity engine (not Unity): rendering placeholders, camera, screen, audio that
// prints what would be heard, resources, player preferences, the application and scene loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine so the game runs in a console. Logs, sounds and opened links become
    /// printed lines, and resources and preferences are plain files. A scene is code registered
    /// under its name. LoadPending runs that code after destroying the roots not kept across loads,
    /// then wakes the new roots and raises sceneLoaded.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine($"[error] {message}");
        public static void LogException(Exception exception) => Console.WriteLine($"[logged] {exception.GetType().Name}: {exception.Message}");
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, while Unity reports the size of the real window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    /// <summary>An orthographic camera; orthographicSize is half the screen's height in world units.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] public float orthographicSize = 1.5f;

        public static Camera main => Engine.FindComponent<Camera>();

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x + HalfWidth) / (2 * HalfWidth) * Screen.width,
                (position.y - c.y + orthographicSize) / (2 * orthographicSize) * Screen.height, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(c.x + position.x / Screen.width * 2 * HalfWidth - HalfWidth,
                c.y + position.y / Screen.height * 2 * orthographicSize - orthographicSize, c.z + position.z);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] internal int m_SortingOrder;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>A blank placeholder sprite of the given size in world units.</summary>
    public class SpriteRenderer : Renderer
    {
        [SerializeField] public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(size.x * scale.x, size.y * scale.y, 0));
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        [SerializeField] public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1;

        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// Every layer name gives 0 here and Play has an empty body, so no animation state ever
        /// changes, unlike Unity, which looks the layer up and plays the named state.
        /// </summary>
        public int GetLayerIndex(string layerName) => 0;
        public void Play(string stateName, int layer) { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>The file NAME.* from the Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Only the last part of path is used, any extension matches, and the file is always
            // wrapped as a TextAsset, so any other T gives null; Unity loads assets of any type by
            // their path under Resources.
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) as T;
        }
    }

    /// <summary>Kept in a file in the persistent data folder, written at every change.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values.Clear();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
                            values[line.Split('\t')[0]] = line.Split('\t', 2)[1];
                    }
                }
                return values;
            }
        }

        static void Save(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Save(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Save(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Save(key, value);
    }

    public static class Application
    {
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the home folder.</summary>
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "farm-game")).FullName;

        public static event Func<bool> wantsToQuit;

        internal static void Clear() => wantsToQuit = null;

        /// <summary>Asks every wantsToQuit handler; when all agree, the program ends.</summary>
        public static void Quit()
        {
            if (wantsToQuit == null || wantsToQuit.GetInvocationList().Cast<Func<bool>>().All(ask => ask()))
                Engine.Quitting = true;
        }

        /// <summary>
        /// Prints the link where Unity would open it in a browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine($"[url] {url}");
    }

    /// <summary>
    /// Create ignores its length, channel, frequency and stream arguments and the clip holds no
    /// samples, unlike Unity, which allocates them.
    /// </summary>
    public class AudioClip : Object
    {
        /// <summary>A blank placeholder clip under the given name.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    /// <summary>Prints what would be heard: "[sound] NAME" for one-shots, "[music] NAME" for Play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (!mute)
                Console.WriteLine($"[music] {clip?.name}");
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!mute)
                Console.WriteLine($"[sound] {oneShot.name}");
        }
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers the code that builds a scene's objects (the stand-in's scene file).</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => active;

        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            if (builders.ContainsKey(sceneName))
                pending = sceneName;
            else
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void Clear()
        {
            builders.Clear();
            pending = null;
            active = default;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            var name = pending;
            pending = null;
            foreach (var root in Engine.roots.Where(r => !r.dontDestroy).ToList())
                Engine.DestroyNow(root);
            active = new Scene { name = name };
            var before = Engine.roots.ToList();
            Engine.loading = true;
            try
            {
                builders[name]();
            }
            finally
            {
                Engine.loading = false;
            }
            foreach (var root in Engine.roots.Except(before).ToList())
                Engine.WakeTree(root);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
