/*
 * Runs the game-over screen. Start moves the round's "score" into "high_score" in PlayerPrefs when
 * it beats the record, reports the score and any earned achievements if the player is signed in,
 * and starts coroutines that count the labels up from zero. OnGUI draws four icon buttons: back to
 * the menu, replay, leaderboard and achievements, with sign-in first when needed.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameOver : MonoBehaviour
{
    // ids from the google play dashboard
    private const String KEY_250 = "YOUR_ACHIEVEMENT_ID_250";
    private const String KEY_1000 = "YOUR_ACHIEVEMENT_ID_1000";
    private const String KEY_2000 = "YOUR_ACHIEVEMENT_ID_2000";
    private const String KEY_3000 = "YOUR_ACHIEVEMENT_ID_3000";
    private const String KEY_10000 = "YOUR_ACHIEVEMENT_ID_10000";

    private const String KEY_LEADERBOARD = "YOUR_LEADERBOARD_ID";
    
    private bool isHighScore = false;
    public GUIText scoreLabel, scoreLabelShadow, hScoreLabel, hScoreLabelShadow;
    public GameObject hScoreNotification;
    private int score, highScore;
    public GUISkin plainSkin;
    public Texture menuIcon, replayIcon, leaderboardIcon;
    public Texture2D achievementIcon;
    public AudioClip click;
	// Use this for initialization
	void Start () {
		
        CheckSound();

        if (HZInterstitialAd.isAvailable("gameover"))
        {
            HZInterstitialAd.show("gameover");
        }

        // Compares before overwriting, so tying the record does not count as a new one; after this
        // block high_score is at least score.
        if(PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("high_score")){
            isHighScore = true;
            PlayerPrefs.SetInt("high_score", PlayerPrefs.GetInt("score"));
        }

        // Both values are read after the update above, so on a new record highScore equals score
        // and both labels count up to the same number.
        score = PlayerPrefs.GetInt("score");
        highScore = PlayerPrefs.GetInt("high_score");

        // this is a good place to submit points and achievements
        if (Social.localUser.authenticated)
        {
            // The callback ignores the result, and the achievements below are reported whether or
            // not this submission succeeds.
            Social.ReportScore(score, KEY_LEADERBOARD, delegate(bool success) {
              });

            ReportAchievements();
        }

        StartCoroutine("SetScore");

        if (isHighScore) {
            StartCoroutine("BlinkHighScore");
            StartCoroutine("SetHighScore");
        } else {
            hScoreNotification.SetActive(false);
            hScoreLabel.text = highScore.ToString();
            hScoreLabelShadow.text = highScore.ToString();
        }
	}

    // rendering buttons
    void OnGUI() {
        GUI.skin = plainSkin;
        // Four 130-pixel buttons 20 pixels apart, at offsets -290, -140, +10 and +160 from the
        // centre, make a 580-pixel row centred on the screen, 150 pixels above the bottom edge.
        if (GUI.Button (new Rect (Screen.width / 2 - 290, Screen.height - 150, 130, 100), menuIcon)) {
            audio.PlayOneShot (click);
            // The one-second delay lets the click sound play before build index 1 loads.
            Invoke ("Menu", 1);
        }

        if (GUI.Button (new Rect (Screen.width / 2 - 140, Screen.height - 150, 130, 100), replayIcon)) {
            audio.PlayOneShot (click);
            Invoke ("Replay", 1);
        }

        if (GUI.Button (new Rect (Screen.width / 2 + 10, Screen.height - 150, 130, 100), leaderboardIcon)) {
            audio.PlayOneShot (click);

            if (Social.localUser.authenticated) {
                Social.ShowLeaderboardUI ();
            } else {
                // Sign-in is asynchronous, so the leaderboard opens only from this callback, and
                // only if sign-in succeeded; otherwise the press just plays the click.
                Social.localUser.Authenticate (delegate(bool success) {
                    if(success) {
                        Social.ShowLeaderboardUI ();
                    }
                });
            }
        }

        if (GUI.Button (new Rect (Screen.width / 2 + 160, Screen.height - 150, 130, 100), achievementIcon)) {
            audio.PlayOneShot (click);

            if (Social.localUser.authenticated) {
                Social.ShowAchievementsUI ();
            } else {
                Social.localUser.Authenticate (delegate(bool success) {
                    if(success) {
                        Social.ShowAchievementsUI ();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Counts the label up in steps of 25 about every 10 ms, and restarts the AudioSource's
    /// assigned clip whenever it has stopped.
    /// </summary>
    IEnumerator SetScore () {
        int currScore = 0;
        while (currScore < score) {
            currScore += 25;
            scoreLabel.text = currScore.ToString();
            scoreLabelShadow.text = currScore.ToString();

            if (!audio.isPlaying) {
                audio.Play();
            }

            yield return new WaitForSeconds(0.01f);
        }

        // Steps can overshoot: for a score of 260 the loop shows 275 last, so the exact value is
        // written here; a score of 0 skips the loop.
        scoreLabel.text = score.ToString();
        scoreLabelShadow.text = score.ToString();
    }

    IEnumerator SetHighScore () {
        int currScore = 0;
        while (currScore < highScore) {
            currScore += 25;
            hScoreLabel.text = currScore.ToString();
            hScoreLabelShadow.text = currScore.ToString();

            if (!audio.isPlaying) {
                audio.Play();
            }

            yield return new WaitForSeconds(0.01f);
        }
        
        hScoreLabel.text = highScore.ToString();
        hScoreLabelShadow.text = highScore.ToString();
    }

    /// <summary>
    /// Has no exit condition, so the notification keeps toggling every half second while this
    /// object exists.
    /// </summary>
    IEnumerator BlinkHighScore () {
        while (true) {
            if(hScoreNotification.activeInHierarchy) {
                hScoreNotification.SetActive(false);
            } else {
                hScoreNotification.SetActive(true);
            }

            yield return new WaitForSeconds(.5f);
        }
    }

    /// <summary>
    /// Any nonzero sound_off value mutes everything through the global listener volume; the menu's
    /// toggle writes 0 or 1.
    /// </summary>
    void CheckSound () {
        if (PlayerPrefs.GetInt ("sound_off") == 0) {
            AudioListener.volume = 1;
        } else {
            AudioListener.volume = 0;
        }
    }

    void Replay () {
        Application.LoadLevel (2);
    }

    void Menu () {
        Application.LoadLevel (1);
    }

    // reportProgress is a little different from reportscore
    // instead of the score you report progress as a percentage
    // so in my applications achievments if the score is higher than
    // the numbers it will report 100% of the acievement.
    void ReportAchievements () {
        // Each threshold is reported as 100 percent complete, and its flag is set only in the
        // success callback, so a failed report is tried again at a later game over. A score of
        // 1200 with no flags set reports the 250 and 1000 achievements.
        if (score >= 250 && PlayerPrefs.GetInt ("points_250") != 1) {
            Social.ReportProgress(KEY_250, 100.0, delegate(bool success) {
                if (success) {
                    PlayerPrefs.SetInt("points_250", 1);
                }
            });
        }

        if (score >= 1000 && PlayerPrefs.GetInt ("points_1000") != 1) {
            Social.ReportProgress(KEY_1000, 100.0, delegate(bool success) {
                if (success) {
                    PlayerPrefs.SetInt("points_1000", 1);
                }
            });
        }

        if (score >= 2000 && PlayerPrefs.GetInt ("points_2000") != 1) {
            Social.ReportProgress(KEY_2000, 100.0, delegate(bool success) {
                if (success) {
                    PlayerPrefs.SetInt("points_2000", 1);
                }
            });
        }

        if (score >= 3000 && PlayerPrefs.GetInt ("points_3000") != 1) {
            Social.ReportProgress(KEY_3000, 100.0, delegate(bool success) {
                if (success) {
                    PlayerPrefs.SetInt("points_3000", 1);
                }
            });
        }

        if (score >= 10000 && PlayerPrefs.GetInt ("points_10000") != 1) {
            Social.ReportProgress(KEY_10000, 100.0, delegate(bool success) {
                if (success) {
                    PlayerPrefs.SetInt("points_10000", 1);
                }
            });
        }
    }
}
