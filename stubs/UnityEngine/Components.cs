// A plain stand-in for the engine's built-in components and services: colliders, renderers, audio,
// saved preferences, the web request, the application; no rendering, sound device or physics engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// Radius and the box's half size use only the object's own localScale and ignore rotation
        /// and parent scale. Unity colliders follow the full world transform.
        /// </summary>
        float Radius
        {
            get
            {
                Vector3 s = transform.localScale;
                float r = this is SphereCollider sc ? sc.radius : ((CharacterController)this).radius;
                return r * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        Vector3 Half
        {
            get { Vector3 s = ((BoxCollider)this).size, l = transform.localScale; return new Vector3(s.x * l.x, s.y * l.y, s.z * l.z) * 0.5f; }
        }

        internal bool Overlaps(Collider other)
        {
            if (this is BoxCollider && other is BoxCollider)
            {
                Vector3 d = other.transform.position - transform.position, h = Half, oh = other.Half;
                return Math.Abs(d.x) < h.x + oh.x && Math.Abs(d.y) < h.y + oh.y && Math.Abs(d.z) < h.z + oh.z;
            }
            if (this is BoxCollider) return other.Overlaps(this);
            return other.Touches(transform.position, Radius);
        }

        /// <summary>Whether a sphere at p with radius r touches this collider.</summary>
        internal bool Touches(Vector3 p, float r)
        {
            if (!(this is BoxCollider)) return Vector3.Distance(p, transform.position) < r + Radius;
            Vector3 c = transform.position, h = Half;
            var closest = new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
            return Vector3.Distance(p, closest) < r;
        }
    }

    public class BoxCollider : Collider { public Vector3 size = new Vector3(1, 1, 1); }
    public class SphereCollider : Collider { public float radius = 0.5f; }

    /// <summary>Counts as a sphere; moves in the ground plane.</summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// Moves straight through colliders with no gravity and always returns true. Unity's
        /// SimpleMove applies gravity, stops at colliders and returns whether the controller is
        /// grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return Host.Colliders().Where(c => c.Touches(position, radius)).ToArray(); }
    }

    public class Texture { public string name; }
    public class Sprite { public string name; }
    public class Material { public Color color = Color.white; public Texture mainTexture; }
    public class Renderer : Component { public Material material = new Material(); }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays, and isPlaying stays true until Stop. In Unity it turns false when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
    }

    /// <summary>Saved values in a plain file named by PLAYERPREFS_FILE (player.prefs in the working folder), written on each change.</summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
        static Store store;
        static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "player.prefs"; } }
        static Store Data { get { return store ??= File.Exists(Path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(Path)) : new Store(); } }
        static void Save() { File.WriteAllText(Path, JsonSerializer.Serialize(Data)); }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key) { return Data.strings.TryGetValue(key, out string v) ? v : string.Empty; }
        public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }
    }

    public static class Application
    {
        public static int loadedLevel { get { return Host.loaded; } }
        public static void LoadLevel(int index) { Host.LoadAtEndOfFrame(index); }
        public static void Quit() { Console.WriteLine("Application.Quit"); Host.quit = true; }
        /// <summary>
        /// Only prints the address. Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>A GET, or a POST of the form's fields, through the http_proxy setting; done when constructed. text is empty when it fails.</summary>
    public class WWW
    {
        public string text { get; } = string.Empty;
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            var handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy != null ? new WebProxy(proxy) : null };
            using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) };
            try
            {
                // Blocks the frame that builds it, for up to the five-second timeout. Unity's WWW
                // loads in the background, and isDone turns true later.
                HttpResponseMessage reply = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                if (reply.IsSuccessStatusCode) text = reply.Content.ReadAsStringAsync().Result;
            }
            catch (Exception) { }
        }
    }

    /// <summary>Editor drawing: keeps the colour, draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class SerializeField : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Host.LoadAtEndOfFrame(sceneBuildIndex); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = string.Empty; public Color color = Color.white; }
    public class Image : MonoBehaviour { public Color color = Color.white; public Sprite sprite; }
    public class Button : MonoBehaviour { public bool interactable = true; }
    public class InputField : MonoBehaviour { public string text = string.Empty; }
    public class Outline : MonoBehaviour { }
}
