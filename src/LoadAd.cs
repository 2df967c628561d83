/*
 * Requests the interstitial under the tag that GameOver later checks and shows.
 */
using UnityEngine;

public class LoadAd : MonoBehaviour
{
	void Start () {
        HZInterstitialAd.fetch("gameover");
	}
}
