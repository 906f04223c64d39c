/*
 * Lets the player pick one of three control schemes before playing, scaled by the Configuration
 * factors. Start highlights the scheme Configuration holds. Each frame leerTouch sends each
 * released touch to OnPointerDown, which raycasts from the "GUI Camera" against Layer and acts on
 * the name of the object hit. The input buttons store a turn/accelerate pair and refresh the
 * highlight. Play marks this screen as seen and hands over to Configuration.loadIngame.
 */
using UnityEngine;
using Facebook.MiniJSON;

public class GuiInputSelection : MonoBehaviour {

    //****************************
    //VARIABLES
    //****************************

    //raytrace
    //shows what gui button is selected
    [SerializeField]
        private LayerMask Layer;
    //buttons
    [SerializeField]
        private GameObject _btn_back;
    [SerializeField]
        private GameObject _btn_play;
    [SerializeField]
        private GameObject _btn_input1;
    [SerializeField]
        private GameObject _btn_input2;
    [SerializeField]
        private GameObject _btn_input3;

    //****************************
    //INIT
    //****************************
    //init variables
    void Awake()
    {
    }

    //read configuration variables
    void Start()
    {

        //set the scale size of the gui elements
        this.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);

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
        // Both values are written before loadBtn_modes reads them back, so the highlight matches
        // what is stored.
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

        // Clearing all three first keeps at most one lit, because each condition needs a different
        // turn mode. A stored pair outside these three combinations leaves none lit.
        btnInput1.changeSprite(false);
        btnInput2.changeSprite(false);
        btnInput3.changeSprite(false);

        if ((aux.turnMode == eInputMode.turnAccelerometer) && (aux.accelerateMode == eInputMode.accelerateTouchArea)) { btnInput1.changeSprite(true); }
        if ((aux.turnMode == eInputMode.turnTouchButton) && (aux.accelerateMode == eInputMode.accelerateTouchButton)) { btnInput2.changeSprite(true); }
        if ((aux.turnMode == eInputMode.turnTouchArea) && (aux.accelerateMode == eInputMode.accelerateAutomatic)) { btnInput3.changeSprite(true); }
    }

    //****************************
    //BUTTONS
    //****************************
    void OnPointerDown(Vector3 position)
    {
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
                        case "btn_play":
                            // The seen flag is set before loading. The mode and time selection
                            // screens check getInputSelectionShowed, so from then on they skip
                            // this screen and go straight to the game.
                            Configuration.Instance.setInputSelectionShowed();
                            Configuration.Instance.loadIngame();
                            break;
                        case "btn_back":
                            // Back returns to the time selection scene.
                            Application.LoadLevel("SceneTimeSelection");
                            break;
                        case "btn_inputmode1":
                            setInputMode(eInputMode.turnAccelerometer, eInputMode.accelerateTouchArea);
                            break;
                        case "btn_inputmode2":
                            setInputMode(eInputMode.turnTouchButton, eInputMode.accelerateTouchButton);
                            break;
                        case "btn_inputmode3":
                            setInputMode(eInputMode.turnTouchArea, eInputMode.accelerateAutomatic);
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
        // Only touches are read here. Each touch that ends this frame counts as a tap at its
        // position.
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
