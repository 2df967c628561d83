/*
 * Activates the Play Games platform and starts the ad SDK with automatic fetching off. It then
 * fetches the "loading" interstitial and moves to build index 1 after three seconds.
 */
using UnityEngine;
using GooglePlayGames;

public class Loading : MonoBehaviour {
    private const string PUB_ID = "YOUR_HEYZAP_PUBLISHER_ID";

    /// <summary>
    /// The listener is registered for every tag, so it shows the loading ad only when that ad is
    /// available and build index 2 is not the loaded level.
    /// </summary>
    private HZInterstitialAd.AdDisplayListener listener = delegate(string state, string tag) {
        if ( state.Equals("available") && HZInterstitialAd.isAvailable("loading") && Application.loadedLevel != 2) {
            HZInterstitialAd.show("loading");
        }
    };

	void Start () {
        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Activate ();

        HeyzapAds.start (PUB_ID, HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);

        HZInterstitialAd.setDisplayListener (listener);
        
        HZInterstitialAd.fetch ("loading");

        Invoke ("LoadMenu", 3);
    }
    
    void LoadMenu () {
        Application.LoadLevel(1);
    }
}
