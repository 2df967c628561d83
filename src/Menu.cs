using UnityEngine;

public class Menu : MonoBehaviour {
    /// <summary>
    /// Texts for the play button, its locked state and the high score label.
    /// </summary>
    private const string PLAY_TEXT = "Play", CANT_TEXT = "Not Enough Points", FPS_TEXT = "FPS", HIGH_SCORE = "High Score: ";
    private const float BTN_WIDTH = 200f, BTN_HEIGHT = 50f;
    private const int NUM_BIKES = 6;
    private int car_index;
    public GameObject sportBike, harley;
    public Texture sport_text0, sport_text1, sport_text2, harley_text0, harley_text1, harley_text2;

    // Variable used to make a dynamic array of material textures
    Texture[] textures;

    public Texture2D sound_on, sound_off;
    private Texture2D sound_text;
    public Texture2D padlock, rate, rateActive;
    public static bool showFPS = false;

    public Inventory inventory;
    private int points_required = 0;

    public GUISkin plainSkin;
    public GUIText score, score_shadow;

    // Use this for initialization
    void Start () {
        // Retrieve the last saved index of the bike
        car_index = PlayerPrefs.GetInt ("car_index");

        // Declare the size of the array and add all the textures
        textures = new Texture[NUM_BIKES];

        textures[0] = sport_text0;
        textures[1] = sport_text1;
        textures[2] = sport_text2;
        textures[3] = harley_text0;
        textures[4] = harley_text1;
        textures[5] = harley_text2;

        // Pass the index of the saved bike to function that renders the bike
        RenderCar (car_index);

        // If the player's sound preferences say to turn on sound, do so
        if (PlayerPrefs.GetInt ("sound_off") == 0) {
            AudioListener.volume = 1;
            sound_text = sound_on;
        } else {
            AudioListener.volume = 0;
            sound_text = sound_off;
        }

        score.text = HIGH_SCORE + PlayerPrefs.GetInt ("high_score");
        score_shadow.text = HIGH_SCORE + PlayerPrefs.GetInt ("high_score");
    }
    
    // rendering buttons
    void OnGUI ()
    {
        string playOrLocked = PLAY_TEXT;
        GUI.skin = plainSkin;

        // if the player cannot yet use this bike, display the locked bike
        if (!inventory.canUseCar (car_index)) {
            playOrLocked = CANT_TEXT;
            // The box, label and padlock share the right half of the screen.
            GUI.Box (new Rect(Screen.width / 2 - 50, Screen.height / 2 - 100, Screen.width / 2 - 50, Screen.height / 2 - 50), string.Empty);
            // points_required is only set by ChangeCar, so it shows 0 for a locked bike restored
            // from saved prefs until the player changes bike.
            GUI.Label (new Rect (Screen.width / 2 - 50, Screen.height / 2 - 100, Screen.width / 2 - 50, BTN_HEIGHT), "Score " + points_required.ToString () + " points to unlock!");
            GUI.Label (new Rect(Screen.width / 2 - 50, Screen.height / 2 - 50, Screen.width / 2 - 50, Screen.height / 2 - 100), padlock);
        }

        // if the player can use this bike, lead them to a game
        if (GUI.Button (new Rect (Screen.width - 225, Screen.height - 125, BTN_WIDTH, 75), playOrLocked)
            && inventory.canUseCar (car_index)) {
            // save car configuration
            PlayerPrefs.SetInt ("car_index", car_index);

            // play sound and load game after 1 second
            audio.Play ();
            Invoke ("PlayGame", 1);
        }

        // if the player wants to change bike configuration, call change car
        if (GUI.Button (new Rect (Screen.width - 450, Screen.height - 125, BTN_WIDTH, 75), "Change Bike")) {
            audio.Play ();
            ChangeCar ();
        }

        // resusing defualt style to show state of sound
        GUI.skin.customStyles[0].normal.background = sound_text;
        GUI.skin.customStyles[0].active.background = sound_text;
        if (GUI.Button(new Rect(BTN_HEIGHT, Screen.height - 125, 75, 75), string.Empty, GUI.skin.customStyles[0])) {
               // change to the next mode when clicked
               if (PlayerPrefs.GetInt ("sound_off") == 0) {
                   sound_text = sound_off;
                   AudioListener.volume = 0;
                   PlayerPrefs.SetInt ("sound_off", 1);
               } else {
                   sound_text = sound_on;
                   AudioListener.volume = 1;
                   PlayerPrefs.SetInt ("sound_off", 0);
               }
        }
        
        GUI.skin.customStyles[0].normal.background = rate;
        GUI.skin.customStyles[0].active.background = rateActive;
        if(GUI.Button(new Rect(BTN_HEIGHT * 3, Screen.height - 125, 75, 75), string.Empty, GUI.skin.customStyles[0])) {
            audio.Play();
            Application.OpenURL("market://details?id=com.GalriLor.DriveMoto");
        }
    }

    void Update () {
        // If the player has pressed the escape button, quit the application
        if ( Input.GetKeyDown(KeyCode.Escape) )
            Application.Quit();
    }

    // Allow the player to switch between available bikes
    void ChangeCar () {
        // cycle through all available cars
        car_index++;
        // Wraps after index 5 back to the first bike.
        if (car_index > NUM_BIKES - 1) {
            car_index = 0;
        }
        points_required = inventory.getPrice (car_index);
        RenderCar (car_index);
    }

    // Render a car given an index (only have 2 options, sport & harley)
    void RenderCar (int index) {
        // Indices 0 to 2 are sport bike skins and 3 to 5 are harley skins, matching the texture
        // order in Start.
        if (index < NUM_BIKES / 2) {
            harley.SetActive (false);
            sportBike.SetActive (true);
            sportBike.renderer.material.SetTexture ("_MainTex", textures [index]);
        } else {
            harley.SetActive (true);
            sportBike.SetActive (false);
            harley.renderer.material.SetTexture ("_MainTex", textures [index]);
        }
    }
    
    void PlayGame () {
        Application.LoadLevel (2);
    }
}
