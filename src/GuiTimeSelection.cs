/*
 * Picks day or night before a match. Start scales the menu by the Configuration factors, and each
 * released touch raycasts from the "GUI Camera" against Layer. Day and night store the night flag,
 * then load the matching game scene if input selection has been shown, or the input selection
 * scene if not.
 */
using UnityEngine;

public class GuiTimeSelection : MonoBehaviour
{
    //raytrace
    //shows what gui button is selected
    [SerializeField]
        private LayerMask Layer;

    void Start()
    {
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
                Ray ray = camera.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit, 10.0f, Layer))
                {
                    var initialObject = hit.transform.gameObject;
                    switch (initialObject.name)
                    {
                        case "btn_day":
                            // The flag is stored before branching, so it is already set even when
                            // input selection has to be shown first.
                            Configuration.Instance.setNightMode(false);
                            if (Configuration.Instance.getInputSelectionShowed())
                            {
                                Application.LoadLevel("SceneInGame");
                            }
                            else
                            {
                                Application.LoadLevel("SceneInputSelection");
                            }
                            break;
                        case "btn_night":
                            Configuration.Instance.setNightMode(true);
                            if (Configuration.Instance.getInputSelectionShowed())
                            {
                                // Night play loads its own scene, "SceneInGameNight", instead of
                                // "SceneInGame".
                                Application.LoadLevel("SceneInGameNight");
                            }
                            else
                            {
                                Application.LoadLevel("SceneInputSelection");
                            }
                            break;
                        case "btn_back":
                            // Back and Escape both return to mode selection.
                            Application.LoadLevel("SceneModeSelection");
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
            Application.LoadLevel("SceneModeSelection");
        }

        foreach (Touch touchObject in Input.touches)
        {
            Vector3 screenPos = Vector3.zero;
            screenPos.x = touchObject.position.x;
            screenPos.y = touchObject.position.y;
            // Each touch that ends this frame counts as a tap at its position.
            if (touchObject.phase == TouchPhase.Ended)
            {
                OnPointerDown(screenPos);
            }
        }

    }
}
