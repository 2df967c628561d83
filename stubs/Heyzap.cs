// Stand-in for the Heyzap ad SDK's Unity plug-in, which can't be had here: an ad is available once
// its tag is fetched, and showing it prints it in place of the phone's full-screen ad.
using System;
using System.Collections.Generic;

public static class HeyzapAds {
    public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
    internal static bool started;

    /// <summary>Starts the SDK for the app's session: nothing is fetched yet.</summary>
    public static void start (string publisherId, int flags) {
        started = true;
        HZInterstitialAd.available.Clear ();
        Console.WriteLine ("[ad] started for " + publisherId + ", flags " + flags);
    }
}

public static class HZInterstitialAd {
    public delegate void AdDisplayListener (string state, string tag);
    internal static readonly HashSet<string> available = new HashSet<string> ();
    private static AdDisplayListener listener;

    public static void setDisplayListener (AdDisplayListener displayListener) { listener = displayListener; }

    public static void fetch (string tag) {
        if (!HeyzapAds.started) return;
        available.Add (tag);
        listener?.Invoke ("available", tag);
    }

    public static bool isAvailable (string tag) { return available.Contains (tag); }

    public static void show (string tag) {
        if (!available.Remove (tag)) return;
        Console.WriteLine ("[ad] shows the \"" + tag + "\" ad");
        listener?.Invoke ("show", tag);
    }
}
