// Stand-in for the Unity engine (UnityEngine): Time, Debug, Input, Application, PlayerPrefs, Resources and the host's frame step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static EngineLoop()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Send(mb => mb.m_Awoken, "OnApplicationQuit");
        }

        public static void Step(float deltaTime = 0.1f)
        {
            Time.Advance(deltaTime);
            Send(mb => mb.IsLive && !mb.m_Started, "Start");
            Send(mb => mb.IsLive, "Update");
            Send(mb => mb.IsLive && mb.m_Started, "LateUpdate");
            DG.Tweening.TweenManager.Step(Time.deltaTime);
            Input.Clear();
        }

        public static void Reset()
        {
            for (int i = 0; i < 10 && GameObject.s_Scene.Count > 0; i++)
            {
                foreach (GameObject go in GameObject.s_Scene.ToArray())
                {
                    if (go.transform.parent == null)
                    {
                        Object.Destroy(go);
                    }
                }
            }
            DG.Tweening.TweenManager.KillAll();
            Input.Clear();
        }

        private static void Send(Func<MonoBehaviour, bool> filter, string message)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.s_Scene.ToArray())
            {
                list.AddRange(go.GetComponents<MonoBehaviour>());
            }
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_Destroyed || !filter(mb))
                {
                    continue;
                }
                if (message == "Start" || message == "Update" && !mb.m_Started)
                {
                    if (!mb.IsLive)
                    {
                        continue;
                    }
                    mb.m_Started = true;
                    mb.Send("Start");
                    if (message == "Start")
                    {
                        continue;
                    }
                }
                if (message == "OnApplicationQuit" || mb.IsLive)
                {
                    mb.Send(message);
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = message is Exception e ? e.StackTrace ?? "" : "";
            Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Application.RaiseLog(message is Exception ex ? ex.GetType().Name + ": " + ex.Message : text, stack, type);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();

        /// <summary>
        /// True only for keys given to PressKey since the last Step, which clears them. Unity
        /// reports keys the user pressed during the current frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => s_Pressed.Contains(key);

        public static void PressKey(KeyCode key) => s_Pressed.Add(key);

        internal static void Clear() => s_Pressed.Clear();
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");

        /// <summary>
        /// Unity's path depends on the platform and is read-only. This stub uses a folder under the
        /// temp path and lets the setter change it.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only logs the address, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        /// <summary>
        /// Only logs, while Unity closes the running player.
        /// </summary>
        public static void Quit() => Debug.Log("Quit");

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_File;

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != s_File)
                {
                    s_File = file;
                    s_Values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        /// <summary>
        /// Each set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Save();
        }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(Values);
            File.WriteAllText(s_File, json);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.ForTree(g =>
                {
                    g.m_IsAsset = true;
                    GameObject.s_Scene.Remove(g);
                });
                go.m_ActiveSelf = true;
            }
            s_Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return s_Assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }
}
