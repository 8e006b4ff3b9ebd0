// Stand-in for the rest of the Unity engine that the game and the example call: PlayerPrefs (kept in a
// file), Debug, Application, QualitySettings, Camera, Projector, ParticleSystem, Resources, TextAsset,
// WWW/WWWForm (real HTTP), audio, Animation and Renderer. Nothing here draws or plays anything.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>Kept in a text file of KEY=VALUE lines, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string path;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>Reads the prefs file (the example's part); a missing file is an empty store.</summary>
        public static void Open(string file)
        {
            path = file;
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        static void Save()
        {
            if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>Set by Quit; the example ends when it sees it.</summary>
        public static bool hasQuit;
        public static void Quit() { hasQuit = true; }
    }

    public static class QualitySettings
    {
        static int level = 1;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting }

    public class Camera : Behaviour
    {
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public float farClipPlane = 1000f;
    }

    public class Projector : Behaviour { }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object { }
    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Animation : Behaviour
    {
        /// <summary>The name of the clip last played.</summary>
        public string playing;
        public bool Play(string animation) { playing = animation; return true; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips played at a point since the example last cleared the list.</summary>
        public static readonly List<string> playedAtPoint = new List<string>();

        public AudioClip clip;
        public bool loop;
        public bool mute;

        public void Play() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { playedAtPoint.Add(clip.name); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Registers an asset under a name (the example's part, as the engine's asset folder).</summary>
        public static void Register(string name, Object asset) { asset.name = name; assets[name] = asset; }

        /// <summary>A registered asset, else a text file of that name under Resources/ beside the program.</summary>
        public static Object Load(string name)
        {
            if (assets.TryGetValue(name, out Object asset)) return asset;
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), name + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
    }

    /// <summary>A real HTTP request (GET, or POST with a form), done before the constructor returns.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        public string text { get; } = string.Empty;
        public string error { get; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null ? http.GetAsync(url).Result
                    : http.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
