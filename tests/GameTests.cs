/*
 * Plays the game's levels through the stub engine, with no device, and checks what they save in
 * PlayerPrefs, print and draw. The constructor sends console output to a StringWriter, wipes
 * PlayerPrefs, makes sign-in refuse and loads level 0 through Host.Level, so each test starts from
 * the loading level. Helpers reach later screens by presetting PlayerPrefs and loading level 1 or
 * 3 directly. Time passes only through Engine.Frame, Run, Click and Press, in frames of 1/60 s.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// One class, so that no two tests run at once over the engine's static state.
public class GameTests {
    /// <summary>
    /// Collects everything the game and the stubs print; Count searches it, so lines printed while
    /// the constructor loads level 0 are counted too.
    /// </summary>
    private readonly StringWriter printed = new StringWriter ();

    public GameTests () {
        Console.SetOut (printed);
        PlayerPrefs.DeleteAll ();
        PlayGamesPlatform.SignInAnswer = false;
        Engine.Levels = Host.Level;
        // The game starts at level 0.
        Engine.Load (0);
    }

    private static T Find<T> () { return Engine.Behaviours.OfType<T> ().Single (); }
    private static bool Shows (string what) { return Engine.Drawn.Exists (c => c.what == what); }
    private static void Click (string what) { Assert.True (Engine.Click (what), what); }
    /// <summary>
    /// Counts occurrences, not lines: splitting "a x a" on "a" gives three parts, so the count is
    /// 2.
    /// </summary>
    private int Count (string text) { return printed.ToString ().Split (text).Length - 1; }
    private static string Texture (GameObject bike) { return bike.renderer.material.GetTexture ("_MainTex").name; }

    /// <summary>
    /// Prefs are set before Load because Start runs inside Load, and the frame after it draws the
    /// controls that Click looks for.
    /// </summary>
    private static Menu OpenMenu (params (string key, int value)[] prefs) {
        foreach (var p in prefs) PlayerPrefs.SetInt (p.key, p.value);
        Engine.Load (1);
        Engine.Frame ();
        return Find<Menu> ();
    }

    /// <summary>
    /// Does what Host's score command does at the end of a run, but without a frame: only Start has
    /// run and Drawn is empty, so callers run a frame before clicking.
    /// </summary>
    private static GameOver EndRun (int score) {
        PlayerPrefs.SetInt ("score", score);
        Engine.Load (3);
        return Find<GameOver> ();
    }

    /// <summary>
    /// Click runs one frame and 59 more follow on the old level; the next frame, the 60th after the
    /// click, brings the new one, so the change comes exactly one second after the click.
    /// </summary>
    private static void ClickLoads (string what, int from, int level) {
        Click (what);
        Engine.Run (59 * Engine.FrameTime);
        Assert.Equal (from, Application.loadedLevel);
        Engine.Frame ();
        Assert.Equal (level, Application.loadedLevel);
    }

    [Fact]
    public void LoadingStartsPlayGamesAndTheAdsThenOpensTheMenuAfterThreeSeconds () {
        Assert.IsType<PlayGamesPlatform> (Social.Active);
        Assert.Equal (1, Count ("[ad] started for YOUR_HEYZAP_PUBLISHER_ID, flags " + HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING));
        Assert.Equal (1, Count ("[ad] shows the \"loading\" ad"));
        // 179 frames stay on level 0; the 180th reaches 3 s, which Frame's small margin lets the
        // timer meet.
        Engine.Run (179 * Engine.FrameTime);
        Assert.Equal (0, Application.loadedLevel);
        Engine.Frame ();
        Assert.Equal (1, Application.loadedLevel);
    }

    [Fact]
    public void MenuRestoresTheSavedBikeSoundAndHighScore () {
        var menu = OpenMenu (("car_index", 4), ("sound_off", 1), ("high_score", 1200));
        Assert.Equal ((true, false, "harley_text1"), (menu.harley.activeInHierarchy, menu.sportBike.activeInHierarchy, Texture (menu.harley)));
        Assert.Equal (0, AudioListener.volume);
        Assert.Equal (("High Score: 1200", "High Score: 1200"), (menu.score.text, menu.score_shadow.text));
    }

    [Fact]
    public void ChangeBikeWrapsAndLocksTheBikesPricedAboveTheHighScore () {
        var menu = OpenMenu (("car_index", 5), ("high_score", 300));
        Click ("Change Bike");
        Assert.Equal ((true, false, "sport_text0"), (menu.sportBike.activeInHierarchy, menu.harley.activeInHierarchy, Texture (menu.sportBike)));
        Click ("Change Bike");
        Click ("Change Bike");
        Assert.True (Shows ("Not Enough Points") && Shows ("Score 500 points to unlock!") && Shows ("padlock"));
        PlayerPrefs.SetInt ("high_score", 500);
        // One frame with no reload removes the padlock, so the lock follows the current
        // high_score.
        Engine.Frame ();
        Assert.True (Shows ("Play"));
        Assert.False (Shows ("padlock"));
    }

    [Fact]
    public void PlaySavesTheBikeAndStartsTheRaceASecondLaterOnlyWhenUnlocked () {
        OpenMenu (("car_index", 1), ("high_score", 300));
        Click ("Change Bike");
        Click ("Not Enough Points");
        // Two seconds pass with no level change and car_index still 1: the locked bike's button
        // neither saves nor loads.
        Engine.Run (2);
        Assert.Equal ((1, 1), (Application.loadedLevel, PlayerPrefs.GetInt ("car_index")));
        PlayerPrefs.SetInt ("high_score", 500);
        Engine.Frame ();
        ClickLoads ("Play", 1, 2);
        Assert.Equal (2, PlayerPrefs.GetInt ("car_index"));
    }

    [Fact]
    public void SoundRateAndEscape () {
        OpenMenu ();
        Click ("sound_on");
        Assert.Equal ((1, 0f), (PlayerPrefs.GetInt ("sound_off"), AudioListener.volume));
        Click ("sound_off");
        Assert.Equal ((0, 1f), (PlayerPrefs.GetInt ("sound_off"), AudioListener.volume));
        Assert.True (Shows ("sound_on"));
        Click ("rate");
        Assert.Equal (1, Count ("[phone] opens market://details?id="));
        Engine.Press (KeyCode.Escape);
        Assert.True (Engine.HasQuit);
    }

    [Fact]
    public void TheRaceFetchesTheGameOverAdAndKeepsTheLoadingAdBack () {
        // Loading level 2 fetches the gameover ad; the loading ad, fetched again, still counts one
        // showing, the one from the constructor's level 0.
        Engine.Load (2);
        Assert.True (HZInterstitialAd.isAvailable ("gameover"));
        HZInterstitialAd.fetch ("loading");
        Assert.True (HZInterstitialAd.isAvailable ("loading"));
        Assert.Equal (1, Count ("[ad] shows the \"loading\" ad"));
    }

    [Fact]
    public void ANewRecordIsSavedCountedUpAndBlinksAfterTheAd () {
        PlayerPrefs.SetInt ("high_score", 800);
        Engine.Load (2);
        var over = EndRun (1200);
        Assert.Equal ((1, 1200), (Count ("[ad] shows the \"gameover\" ad"), PlayerPrefs.GetInt ("high_score")));
        Assert.Equal (("25", "25"), (over.scoreLabel.text, over.hScoreLabel.text));
        var notice = new HashSet<bool> ();
        // 120 frames cover two seconds; two distinct states mean the notice was both shown and
        // hidden in that time.
        for (int i = 0; i < 120; i++) {
            Engine.Frame ();
            notice.Add (over.hScoreNotification.activeInHierarchy);
        }
        Assert.Equal (2, notice.Count);
        Assert.All (new[] { over.scoreLabel, over.scoreLabelShadow, over.hScoreLabel, over.hScoreLabelShadow }, l => Assert.Equal ("1200", l.text));
        // No level 2 ran before this run, so no gameover ad was fetched, and the stub's show,
        // which needs a fetched tag, prints nothing new.
        EndRun (1200);
        Assert.Equal (1, Count ("[ad] shows the \"gameover\" ad"));
    }

    [Fact]
    public void WithoutARecordTheHighScoreShowsAtOnceAndTheScoreCountsUp () {
        PlayerPrefs.SetInt ("high_score", 800);
        PlayerPrefs.SetInt ("sound_off", 1);
        var over = EndRun (300);
        Assert.False (over.hScoreNotification.activeInHierarchy);
        Assert.Equal (("800", "800", "25"), (over.hScoreLabel.text, over.hScoreLabelShadow.text, over.scoreLabel.text));
        Engine.Run (1);
        Assert.Equal (("300", "300", 800, 0f), (over.scoreLabel.text, over.scoreLabelShadow.text, PlayerPrefs.GetInt ("high_score"), AudioListener.volume));
    }

    [Fact]
    public void ScoresAndAchievementsAreReportedOnceAndOnlyWhileSignedIn () {
        var games = (PlayGamesPlatform) Social.Active;
        EndRun (2100);
        Assert.Equal ((0, 0), (Count ("[play games] report"), PlayerPrefs.GetInt ("points_250")));
        PlayGamesPlatform.SignInAnswer = true;
        // The frame draws the level 3 icons that EndRun alone does not, and the click then signs
        // in with the new answer.
        Engine.Frame ();
        Click ("leaderboardIcon");
        EndRun (2100);
        EndRun (2100);
        Assert.Equal (2100, games.Scores["YOUR_LEADERBOARD_ID"]);
        Assert.Equal (new[] { "YOUR_ACHIEVEMENT_ID_250", "YOUR_ACHIEVEMENT_ID_1000", "YOUR_ACHIEVEMENT_ID_2000" }, games.Progress.Keys);
        // Two runs of 2100 mark the 250, 1000 and 2000 thresholds but not 3000, and the 250
        // achievement is reported once across both runs.
        Assert.Equal (new[] { 1, 1, 1, 0 }, new[] { 250, 1000, 2000, 3000 }.Select (n => PlayerPrefs.GetInt ("points_" + n)));
        Assert.Equal (1, Count ("of YOUR_ACHIEVEMENT_ID_250"));
    }

    [Fact]
    public void GameOverButtonsOpenTheMenuTheRaceAndTheBoardsAfterSignIn () {
        EndRun (0);
        Engine.Frame ();
        ClickLoads ("menuIcon", 3, 1);
        EndRun (0);
        Engine.Frame ();
        ClickLoads ("replayIcon", 3, 2);
        EndRun (0);
        Engine.Frame ();
        Click ("leaderboardIcon");
        Assert.Equal ((1, 0), (Count ("sign-in refused"), Count ("leaderboards:")));
        PlayGamesPlatform.SignInAnswer = true;
        Click ("achievementIcon");
        Assert.Equal ((1, 1), (Count ("sign-in accepted"), Count ("achievements unlocked:")));
        // sign-in accepted stays at 1: once signed in, the board opens without another prompt.
        Click ("leaderboardIcon");
        Assert.Equal ((1, 1), (Count ("sign-in accepted"), Count ("leaderboards:")));
    }
}
