/*
 * Slides the customisation screen's panels (top bar, paint colour bar, neon colour bar and info
 * bar) in and out when a touch ends over a named button seen by the GUI camera. Four flags record
 * which panels are hidden. Each show or hide plays the matching Animator state and flips its flag,
 * so the flags must stay in step with what is on screen. The two colour panels exclude each other,
 * and closing the top bar also closes both of them. Scene lights tagged "Lights" are switched off
 * while the neon panel is open and back on when it closes.
 */
using UnityEngine;

public class TopBarAnimation : MonoBehaviour {


    [SerializeField]
    private Animator animTopBar;
    [SerializeField]
    private Animator animRGBBar;
    [SerializeField]
    private Animator animInfoBar;
    [SerializeField]
    private Animator animRGBNeon;

    /// <summary>
    /// All panels count as hidden at start. The first press on a panel's button therefore plays its
    /// show animation.
    /// </summary>
    private bool hideBar = true;
    private bool hideRgbPaint = true;
    private bool hideInfoBar = true;
    private bool hideRgbNeon = true;

    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        leerTouch();
    }

    /// <summary>
    /// Only the Ended phase is handled, so buttons act when the finger is lifted.
    /// </summary>
    private void leerTouch()
    {
        foreach (Touch touch in Input.touches)
        {
            Vector3 pos = Vector3.zero;
            pos.x = touch.position.x;
            pos.y = touch.position.y;
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(pos);
            }
        }
    }

    private void OnPointerUp(Vector3 position)
    {
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.name == "GUI Camera")
            {
                Ray ray = cam.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();
                
                Physics.Raycast(ray, out hit, 10f);
                if (hit.transform)
                {
                    GameObject obj = hit.transform.gameObject;
                    switch (obj.name)
                    {
                        case "ConfigShow":
                            {
                                showTopBar();
                            }
                            break;

                        case "btn_color":
                            {
                                showRGBPaint();
                            }
                            break;

                        case "btn_Neon":
                            {
                                showRGBPaintNeon();
                            }
                            break;
                        case "ConfigShowInfoBar":
                            {
                                showInfoCar();
                            }
                            break;
                        // The arrow buttons close only the colour panels; the top and info bars
                        // stay as they are.
                        case "btn_right":
                            {
                                hideall();
                            }
                            break;
                        case "btn_left":
                            {
                                hideall();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a hide animation only for a colour panel that is currently open, so repeated calls
    /// replay nothing. Closing the neon panel turns the scene lights back on.
    /// </summary>
    private void hideall()
    {
        if (hideRgbPaint == false)
        {
            animRGBBar.Play("RGBPaintHide");
            hideRgbPaint = true;
        }
        if (hideRgbNeon == false)
        {
            animRGBNeon.Play("RGBNeonHide");
            hideRgbNeon = true;
            OnLights(true);

        }
    }

    private void showTopBar()
    {
        // Opening the top bar closes the info bar. Closing the top bar also closes any open colour
        // panel and restores the lights.
        if (hideBar)
        {
            if (hideInfoBar == false)
            {
                animInfoBar.Play("InfoBarHide");
                hideInfoBar = true;
            }
            animTopBar.Play("TopBarShow");
            hideBar = false;
        }
        else {
            if (hideRgbPaint == false)
            {
                animRGBBar.Play("RGBPaintHide");
                hideRgbPaint = true;
            }
            if (hideRgbNeon == false)
            {
                animRGBNeon.Play("RGBNeonHide");
                hideRgbNeon = true;
                OnLights(true);
            }
            animTopBar.Play("TopBarHide");
            hideBar = true;
        }


    }

    private void showRGBPaint()
    {
        // Closes the neon panel first and restores the lights, then toggles the paint panel. The
        // top bar's state is not checked.
        if (hideRgbNeon == false)
        {
            animRGBNeon.Play("RGBNeonHide");
            hideRgbNeon = true;
            OnLights(true);
        }

        if (hideRgbPaint)
        {
            animRGBBar.Play("RGBPaintShow");
            hideRgbPaint = false;
        }
        else
        {
            animRGBBar.Play("RGBPaintHide");
            hideRgbPaint = true;
        }
    }
    private void showRGBPaintNeon()
    {
        // Mirrors showRGBPaint: the paint panel closes first, and the lights go off while the neon
        // panel is open.
        if (hideRgbPaint == false)
        {
            animRGBBar.Play("RGBPaintHide");
            hideRgbPaint = true;
        }

        if (hideRgbNeon)
        {
            animRGBNeon.Play("RGBNeonShow");
            hideRgbNeon = false;
            OnLights(false);
        }
        else
        {
            animRGBNeon.Play("RGBNeonHide");
            hideRgbNeon = true;
            OnLights(true);
        }
    }

    private void showInfoCar()
    {
        if (hideInfoBar)
        {
            // An open top bar closes first, with the colour panels reached from it.
            if (hideBar == false)
            {
                // The top bar is open here, so showTopBar takes its closing branch.
                showTopBar();
            }
            
            animInfoBar.Play("InfoBarShow");
            hideInfoBar = false;
        }
        else
        {

            animInfoBar.Play("InfoBarHide");
            hideInfoBar = true;
        }


    }


    private void OnLights(bool val)
    {
        // Every object with this tag needs a Light component; otherwise GetComponent returns null
        // and the assignment throws.
        foreach (GameObject lightObject in GameObject.FindGameObjectsWithTag("Lights"))
        {
            lightObject.GetComponent<Light>().enabled = val;
        }

    }
}
