// Stand-in for the Unity engine (UnityEngine.dll, Unity 4 API), which can't be had here: only the
// members that src/ calls, plus Engine, the small frame loop that Unity itself runs (levels, Start,
// Update, OnGUI, Invoke, coroutines, input), driven by a host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate (Action<bool> callback);
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportScore (long score, string board, Action<bool> callback);
        void ReportProgress (string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI ();
        void ShowAchievementsUI ();
    }
}

namespace UnityEngine {
    public class Object { public string name; }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class AudioClip : Object { }
    public class GUIText : Object { public string text; }
    public class GUISkin : Object { public GUIStyle[] customStyles; }
    public class GUIStyle { public GUIStyleState normal = new GUIStyleState (), active = new GUIStyleState (); }
    public class GUIStyleState { public Texture2D background; }

    public class Material {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();
        public void SetTexture (string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture (string property) { return textures.GetValueOrDefault (property); }
    }

    public class Renderer { public Material material = new Material (); }

    public class GameObject : Object {
        public Renderer renderer = new Renderer ();
        /// <summary>
        /// activeInHierarchy here is only the last SetActive value, unlike Unity, where it is also
        /// false while any parent object is inactive.
        /// </summary>
        public bool activeInHierarchy { get; private set; } = true;
        public void SetActive (bool value) { activeInHierarchy = value; }
    }

    public class AudioSource {
        // A blank clip: what starts playing stops at the end of the frame.
        public bool isPlaying { get; internal set; }
        public void Play () { isPlaying = true; }
        public void PlayOneShot (AudioClip clip) { isPlaying = true; }
    }

    public static class AudioListener { public static float volume = 1; }

    public class WaitForSeconds {
        public readonly float seconds;
        public WaitForSeconds (float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Object {
        public AudioSource audio = new AudioSource ();
        public void Invoke (string method, float time) { Engine.After (time, () => Engine.Call (this, method)); }
        public void StartCoroutine (string method) { Engine.Step ((IEnumerator) Engine.Call (this, method)); }
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>
    /// Screen size is fixed at 1280 by 720 in this stub, unlike Unity, where it is the device's
    /// current resolution.
    /// </summary>
    public static class Screen { public static int width = 1280, height = 720; }

    public static class GUI {
        public static GUISkin skin;
        public static bool Button (Rect position, string text) { return Engine.Draw ("Button", position, text); }
        public static bool Button (Rect position, Texture image) { return Engine.Draw ("Button", position, image?.name); }
        public static bool Button (Rect position, string text, GUIStyle style) {
            return Engine.Draw ("Button", position, text == string.Empty ? style.normal.background?.name : text);
        }
        public static void Box (Rect position, string text) { Engine.Draw ("Box", position, text); }
        public static void Label (Rect position, string text) { Engine.Draw ("Label", position, text); }
        public static void Label (Rect position, Texture image) { Engine.Draw ("Label", position, image?.name); }
    }

    /// <summary>
    /// PlayerPrefs keeps only ints, in memory for this process, unlike Unity, which stores them on
    /// the device between sessions.
    /// </summary>
    public static class PlayerPrefs {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();
        public static int GetInt (string key) { return ints.GetValueOrDefault (key); }
        public static void SetInt (string key, int value) { ints[key] = value; }
        public static void DeleteAll () { ints.Clear (); }
    }

    public static class Application {
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel (int index) { Engine.pendingLevel = index; }
        /// <summary>
        /// OpenURL only prints the address here, where Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL (string url) { Console.WriteLine ("[phone] opens " + url); }
        /// <summary>
        /// Quit prints and sets Engine.HasQuit rather than closing the app as Unity does; the
        /// host's input loop stops on that flag.
        /// </summary>
        public static void Quit () { Console.WriteLine ("[phone] the game quits"); Engine.HasQuit = true; }
    }

    public enum KeyCode { Escape }

    public static class Input {
        public static bool GetKeyDown (KeyCode key) { return Engine.key == key; }
    }

    public static class Social {
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore (score, board, callback); }
        public static void ReportProgress (string id, double progress, Action<bool> callback) { Active.ReportProgress (id, progress, callback); }
        public static void ShowLeaderboardUI () { Active.ShowLeaderboardUI (); }
        public static void ShowAchievementsUI () { Active.ShowAchievementsUI (); }
    }

    // The engine's own part: loads the levels that the host composes, runs frames and records what they drew.
    public static class Engine {
        public const double FrameTime = 1.0 / 60;
        public record Control (string kind, Rect rect, string what);

        public static Func<int, MonoBehaviour[]> Levels;
        public static MonoBehaviour[] Behaviours;
        public static List<Control> Drawn = new List<Control> ();
        public static bool HasQuit;
        private static double time;
        internal static int? pendingLevel;
        internal static KeyCode? key;
        private static (float x, float y)? click;
        private static List<(double due, Action run)> timers = new List<(double, Action)> ();

        public static void Load (int level) {
            timers.Clear ();
            pendingLevel = null;
            Drawn.Clear ();
            Application.loadedLevel = level;
            Behaviours = Levels (level);
            foreach (var b in Behaviours) Call (b, "Start");
        }

        public static void Frame (double seconds = FrameTime) {
            time += seconds;
            // A small margin, so that 180 frames of 1/60 s reach 3 s.
            var due = timers.Where (t => t.due <= time + 1e-6).ToList ();
            timers.RemoveAll (due.Contains);
            foreach (var t in due) t.run ();
            foreach (var b in Behaviours) Call (b, "Update");
            // A click is an event pass of OnGUI before the repaint pass that Drawn keeps.
            if (click != null) Gui ();
            click = null;
            Gui ();
            key = null;
            foreach (var b in Behaviours) b.audio.isPlaying = false;
            if (pendingLevel is int level) Load (level);
        }

        public static void Run (double seconds) {
            for (int i = (int) Math.Round (seconds / FrameTime); i > 0; i--) Frame ();
        }

        public static void Press (KeyCode pressed) { key = pressed; Frame (); }

        // Clicks the middle of the control that the last frame drew with this text or picture.
        public static bool Click (string what) {
            var c = Drawn.Find (d => d.what == what);
            if (c == null) return false;
            click = (c.rect.x + c.rect.width / 2, c.rect.y + c.rect.height / 2);
            Frame ();
            return true;
        }

        internal static bool Draw (string kind, Rect r, string what) {
            Drawn.Add (new Control (kind, r, what));
            return kind == "Button" && click is var (x, y) && x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
        }

        internal static void After (double seconds, Action run) { timers.Add ((time + seconds, run)); }

        internal static void Step (IEnumerator routine) {
            if (routine.MoveNext ()) After ((routine.Current as WaitForSeconds)?.seconds ?? 0, () => Step (routine));
        }

        internal static object Call (MonoBehaviour b, string method) {
            return b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, null);
        }

        private static void Gui () {
            Drawn.Clear ();
            foreach (var b in Behaviours) Call (b, "OnGUI");
        }
    }
}
