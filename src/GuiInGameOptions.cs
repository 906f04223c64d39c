/*
 * Runs an options panel that serves both a running match and the menus, scaled by the
 * Configuration factors. Start sets the music, sound and vibrate toggle sprites from
 * Configuration, checks for a "Game" object to choose in-game or menu mode, and highlights the
 * stored input mode. Each frame leerTouch turns each finished touch into a raycast from the "GUI
 * Camera", and OnPointerDown acts on the name of the object hit. Settings are written to
 * Configuration and then read back to refresh the sprites, while match actions go through the Game
 * component or load a scene. _inGame, set once in Start, decides which buttons show and what
 * closing and Escape do.
 */
using UnityEngine;
using Facebook.MiniJSON;

//show button in game
//show buttons options

public class GuiInGameOptions : MonoBehaviour {

    //****************************
    //VARIABLES
    //****************************

    //raytrace
    //shows what gui button is selected
    [SerializeField]
	    private LayerMask    Layer;
    //buttons
    /// <summary>
    /// Only shown outside a match; setMainMenuOptions keeps it and the three in-game buttons below
    /// mutually exclusive.
    /// </summary>
    [SerializeField]
        private GameObject   _btn_back;
    [SerializeField]
        private GameObject   _btn_mainmenu;
    [SerializeField]
        private GameObject   _btn_resume;
    [SerializeField]
        private GameObject   _btn_restart;
    [SerializeField]
        private GameObject   _btn_input1;
    [SerializeField]
        private GameObject   _btn_input2;
    [SerializeField]
        private GameObject   _btn_input3;
    [SerializeField]
        private GameObject   _btn_sound;
    [SerializeField]
        private GameObject   _btn_music;
    [SerializeField]
        private GameObject   _btn_vibrate;

    /// <summary>
    /// Set once in Start. When true the panel sits over a running match, so closing resumes play;
    /// when false, closing loads the main menu.
    /// </summary>
    private bool _inGame;

    //****************************
    //INIT
    //****************************
    //init variables
    void Awake()
    {
    }

    //read configuration variables
    void Start () {
        
        //set the scale size of the gui elements
        this.transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);

        //set button mode
        _btn_music.GetComponent<BtnController>().changeSprite(Configuration.Instance.getMusic());
        _btn_sound.GetComponent<BtnController>().changeSprite(Configuration.Instance.getSound());
        _btn_vibrate.GetComponent<BtnController>().changeSprite(Configuration.Instance.getVibrate());

        //check if game exists
        GameObject game = GameObject.Find("Game");
        // GameObject.Find only returns active objects, so an inactive "Game" object counts as no
        // match here.
        if (game == null)
        {
            _inGame = false;
        }
        else
        {
            _inGame = true;
        }
        // Passing !_inGame means only back is visible outside a match, while inside one mainmenu,
        // resume and restart are visible instead.
        setMainMenuOptions(!_inGame);

        loadBtn_modes();
    }

    void Update()
    {
        leerTouch();
    }

    //****************************
    //SET VARIABLES
    //****************************

    void setInputMode(eInputMode turn, eInputMode acceleration)
    {
        // Both modes are stored before loadBtn_modes reads them back, so the highlight shows what
        // Configuration now holds.
        Configuration.Instance.setTurnMode(turn);
        Configuration.Instance.setAccelerationMode(acceleration);
        loadBtn_modes();
    }

    void loadBtn_modes()
    {
        sInputMode aux;
        aux = Configuration.Instance.getInputMode();
        BtnController btnInput1;
        BtnController btnInput2;
        BtnController btnInput3;
        btnInput1 = _btn_input1.GetComponent<BtnController>();
        btnInput2 = _btn_input2.GetComponent<BtnController>();
        btnInput3 = _btn_input3.GetComponent<BtnController>();

        // All three are cleared before one is lit. Each condition needs a different turn mode, so
        // at most one can match, and a pair outside the three combinations leaves every input
        // button off.
        btnInput1.changeSprite(false);
        btnInput2.changeSprite(false);
        btnInput3.changeSprite(false);

        if ((aux.turnMode == eInputMode.turnAccelerometer) && (aux.accelerateMode == eInputMode.accelerateTouchArea)) { btnInput1.changeSprite(true); }
        if ((aux.turnMode == eInputMode.turnTouchButton) && (aux.accelerateMode == eInputMode.accelerateTouchButton)) { btnInput2.changeSprite(true); }
        if ((aux.turnMode == eInputMode.turnTouchArea) && (aux.accelerateMode == eInputMode.accelerateAutomatic)) { btnInput3.changeSprite(true); }

    }

    void mainMenu()
    {
        // Player info is saved and the music turned off before the car selection scene loads.
        // Time.timeScale carries over between scenes, so it is set back to 1 here.
        GameObject.Find("Game").GetComponent<Game>().SavePlayerGameInfo();
        GameObject.Find("Game").GetComponent<Game>().setMusic(false);
        Application.LoadLevel("3_CarSelection");
        Time.timeScale = 1;
    }

    public void setMainMenuOptions(bool pValue)
    {
        // pValue true means menu mode: back on and the three match buttons off, or the reverse
        // when false.
        _btn_back.gameObject.SetActive(pValue);

        _btn_mainmenu.gameObject.SetActive(!pValue);
        _btn_resume.gameObject.SetActive(!pValue);
        _btn_restart.gameObject.SetActive(!pValue);
    }

    //****************************
    //SOUND OPTIONS
    //****************************

    void changeSound()
    {
        // Configuration flips the stored flag first, and the new value is read back, so the sprite
        // and the volume follow the stored setting rather than the old button state.
        Configuration.Instance.changeSound();
        bool aux;
        aux = Configuration.Instance.getSound();
        _btn_sound.GetComponent<BtnController>().changeSprite(aux);
        if (aux)
        {
            // Sound mutes through the global AudioListener volume, which the music source ignores.
            AudioListener.volume = 1.0f;
        }
        else
        {
            AudioListener.volume = 0.0f;

        }
    }

    void changeMusic()
    {
        Configuration.Instance.changeMusic();
        bool aux;
        aux = Configuration.Instance.getMusic();

        _btn_music.GetComponent<BtnController>().changeSprite(aux);
        if (aux)
        {
            // The music source is looked up by name on every toggle, and its volume is set to 1 or
            // 0 to match the stored flag.
            GameObject.Find("MusicSource").GetComponent<AudioSource>().volume = 1.0f;
        }
        else
        {
            GameObject.Find("MusicSource").GetComponent<AudioSource>().volume = 0.0f;

        }
    }

    void changeVibrate()
    {
        Configuration.Instance.changeVibrate();
        bool aux;
        aux = Configuration.Instance.getVibrate();
        _btn_vibrate.GetComponent<BtnController>().changeSprite(aux);
    }

    //****************************
    //BUTTONS
    //****************************
    void OnPointerDown(Vector3 position)
    {
        // Only the camera named "GUI Camera" casts. The ray is 10 units long and only hits
        // colliders in Layer, so a button must be within that distance and on that layer.
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.name == "GUI Camera")
            {
                Ray ray = camera.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit, 10.0f, Layer))
                {
                    var initialObject = hit.transform.gameObject;
                    switch (initialObject.name)
                    {
                        case "btn_restart":
                            // Progress is saved before Game.init restarts the match on the same
                            // Game object.
                            GameObject.Find("Game").GetComponent<Game>().SavePlayerGameInfo();
                            GameObject.Find("Game").GetComponent<Game>().init();
                            break;
                        case "btn_mainmenu":
                            mainMenu();
                            break;
                        case "btn_resume":
                            // Resume puts the game back in the begin state and then removes this
                            // panel.
                            GameObject.Find("Game").GetComponent<Game>().setGameState(eGameState.begin);
                            Destroy(this.gameObject);
                            break;
                        case "btn_back":
                            Application.LoadLevel("2_MainMenu");
                            break;
                        // The close button behaves like resume during a match and like back in the
                        // menus.
                        case "btn_cruz":
                            if (_inGame)
                            {
                                GameObject.Find("Game").GetComponent<Game>().setGameState(eGameState.begin);
                                Destroy(this.gameObject);
                            }
                            else
                            {
                                Application.LoadLevel("2_MainMenu");
                            }
                            break;
                        // Each input button stores a fixed turn/accelerate pair. loadBtn_modes
                        // checks for the same pairs, so the two places must change together.
                        case "btn_inputmode1":
                            setInputMode(eInputMode.turnAccelerometer, eInputMode.accelerateTouchArea);
                            break;
                        case "btn_inputmode2":
                            setInputMode(eInputMode.turnTouchButton, eInputMode.accelerateTouchButton);
                            break;
                        case "btn_inputmode3":
                            setInputMode(eInputMode.turnTouchArea, eInputMode.accelerateAutomatic);
                            break;
                        case "btn_music":
                            changeMusic();
                            break;
                        case "btn_sound":
                            changeSound();
                            break;
                        case "btn_vibrate":
                            changeVibrate();
                            break;

                        default:
                            break;
                    }
                }
            }
        }
    }

    //****************************
    //INPUT
    //****************************

    void leerTouch()
    {
        // Escape leaves for the main menu only outside a match; during a match this script ignores
        // the key.
        if (!_inGame)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.LoadLevel("2_MainMenu");
            }
        }

        // Buttons act on touch release. Only x and y are copied, and z stays 0.
        foreach (Touch touchObject in Input.touches)
        {
            Vector3 screenPos = Vector3.zero;
            screenPos.x = touchObject.position.x;
            screenPos.y = touchObject.position.y;
            if (touchObject.phase == TouchPhase.Ended)
            {
                OnPointerDown(screenPos);
            }
        }
    }
}
