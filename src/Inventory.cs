/*
 * Maps a bike index to a price; a bike is usable once the stored high score reaches that price.
 */
using UnityEngine;

public class Inventory : MonoBehaviour {
    private int[] price = new int[] { 0, 250, 500, 1000, 2000, 3000 };

    public bool canUseCar (int carIndex) {
        return PlayerPrefs.GetInt ("high_score") >= price [carIndex];
    }

    public int getPrice (int carIndex) {
        return price [carIndex];
    }
}
