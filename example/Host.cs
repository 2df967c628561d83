// The engine host's part, which Unity plays in the game: builds each level from the scripts, runs
// frames at 60 a second, takes the player's commands from standard input and prints the screen.
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;

public static class Host {
    private const string USAGE = "commands: wait SECONDS | click WHAT | key Escape | signin yes|no | score N";

    // The scenes' part: each level's behaviours, filled as the inspector would.
    public static MonoBehaviour[] Level (int level) {
        // Level 2 is the driving scene, which this project doesn't hold: only its LoadAd is here.
        var behaviours = new MonoBehaviour[][] { new[] { new Loading () }, new[] { new Menu () }, new[] { new LoadAd () }, new[] { new GameOver () } }[level];
        foreach (var b in behaviours) Fill (b);
        return behaviours;
    }

    // Every public field of an engine type gets a blank placeholder named after it.
    private static void Fill (UnityEngine.Object o) {
        foreach (var f in o.GetType ().GetFields ().Where (f => typeof (UnityEngine.Object).IsAssignableFrom (f.FieldType))) {
            var value = (UnityEngine.Object) Activator.CreateInstance (f.FieldType);
            value.name = f.Name;
            if (value is GUISkin skin) skin.customStyles = new[] { new GUIStyle () };
            f.SetValue (o, value);
        }
    }

    private static void Print () {
        Console.WriteLine ("== level " + Application.loadedLevel);
        foreach (var c in Engine.Drawn) Console.WriteLine ("  " + c.kind + " \"" + c.what + "\"");
        foreach (var b in Engine.Behaviours) {
            foreach (var f in b.GetType ().GetFields ()) {
                if (f.GetValue (b) is GUIText t) Console.WriteLine ("  " + t.name + ": " + t.text);
                if (f.GetValue (b) is GameObject g && g.activeInHierarchy)
                    Console.WriteLine ("  " + g.name + " shown" + (g.renderer.material.GetTexture ("_MainTex") is Texture x ? " in " + x.name : ""));
            }
        }
    }

    public static void Main () {
        Engine.Levels = Level;
        Engine.Load (0);
        Engine.Frame ();
        Print ();
        for (string line; !Engine.HasQuit && (line = Console.ReadLine ()) != null;) {
            Console.WriteLine ("> " + line);
            var word = line.Split (' ', 2);
            var arg = word.Length > 1 ? word[1].Trim () : "";
            if (word[0] == "wait" && double.TryParse (arg, out var seconds)) {
                Engine.Run (seconds);
            } else if (word[0] == "click") {
                if (!Engine.Click (arg)) {
                    Console.WriteLine ("nothing on screen shows " + arg);
                    Environment.ExitCode = 1;
                }
            } else if (line == "key Escape") {
                Engine.Press (KeyCode.Escape);
            } else if (word[0] == "signin" && (arg == "yes" || arg == "no")) {
                PlayGamesPlatform.SignInAnswer = arg == "yes";
                continue;
            } else if (word[0] == "score" && int.TryParse (arg, out var score)) {
                // The driving scene ends a run: it saves the score and opens the game-over screen.
                PlayerPrefs.SetInt ("score", score);
                Application.LoadLevel (3);
                Engine.Run (2 * Engine.FrameTime);
            } else {
                Console.WriteLine (USAGE);
                Environment.ExitCode = 1;
                continue;
            }
            Print ();
        }
    }
}
