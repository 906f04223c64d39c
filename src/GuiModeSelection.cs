/*
 * Chooses the game mode before a match. Start defaults to OneWay, greys the one-way image and sets
 * the menu animation to its true state. Each released touch raycasts from the "GUI Camera" against
 * Layer, and the name hit updates gameMode, the tints of the two images and the animation.
 * btn_next stores gameMode in Configuration and loads the in-game scene, or the input selection
 * scene if it has not been seen yet.
 */
using UnityEngine;

/// <summary>
/// The explicit values keep each mode's number fixed even if the members are reordered.
/// </summary>
public enum eGameMode
{
    OneWay = 0,
    TwoWay = 1,
    Speed = 2,
    Race = 3
};

public class GuiModeSelection : MonoBehaviour
{
    //raytrace
    //shows what gui button is selected
    [SerializeField]
        private LayerMask Layer;

    [SerializeField]
        private SpriteRenderer ImageOneWay;

    [SerializeField]
        private SpriteRenderer ImageTwoWay;

    private ModeSelectionAnimation Anim;


    /// <summary>
    /// Only the three mode buttons change this value, so it stays OneWay until one of them is
    /// tapped. No button here selects Speed.
    /// </summary>
    private eGameMode gameMode;

    void Start()
    {
		// Anim must be found here because Start and every mode button call setModeAnimation on it.
		Anim = GameObject.Find("Animacion Menu").GetComponent<ModeSelectionAnimation>();

        gameMode = eGameMode.OneWay;

        // Grey marks the selected image. Race has no image of its own, so it leaves both white.
        ImageOneWay.color = Color.grey;
        ImageTwoWay.color = Color.white;

        Anim.setModeAnimation(true);
        //ajustar la aplicacion a la plataforma seleccionada en configuration
        this.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);
    }

    void Update()
    {
        leerTouch();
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
                string sceneName = "SceneInGame";

                Ray ray = camera.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit, 10.0f, Layer))
                {
                    var initialObject = hit.transform.gameObject;
                    switch (initialObject.name)
                    {
                        case "btn_oneway":
                            Anim.setModeAnimation(true);
                            gameMode = eGameMode.OneWay;

                            ImageOneWay.color = Color.grey;
                            ImageTwoWay.color = Color.white;
                            break;
                        case "btn_twoway":
                            Anim.setModeAnimation(false);
                            ImageOneWay.color = Color.white;
                            ImageTwoWay.color = Color.grey;

                            gameMode = eGameMode.TwoWay;
                            break;
                        case "btn_race":
                            // Race sets the animation the same way as OneWay but tints neither
                            // image.
                            Anim.setModeAnimation(true);
                            ImageOneWay.color = Color.white;
                            ImageTwoWay.color = Color.white;

                            gameMode = eGameMode.Race;
                            break;
                        case "btn_next":
                            // The mode is stored before the scene load so the next scene can read
                            // it.
                            Configuration.Instance.setGameMode(gameMode);

                            if (Configuration.Instance.getInputSelectionShowed())
                            {
                                // sceneName is always "SceneInGame", so this path never leads to
                                // the night scene.
                                Application.LoadLevel(sceneName);
                            }
                            else
                            {
                                Application.LoadLevel("SceneInputSelection");
                            }

                            break;
                        case "btn_back":
                            Application.LoadLevel("3_CarSelection");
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
        //detect back Button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does the same as btn_back.
            Application.LoadLevel("3_CarSelection");
        }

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
