/*
 * Lets the player set the car's neon colour with three touch sliders, one per RGB channel. Each
 * channel has a selector dragged between a left and a right limit object, plus a body bar scaled
 * to reach the selector. Start places the selectors from the saved colour and applies that colour
 * to the car. While a touch moves over a selector, pointerDrag moves it, calculateColor turns the
 * selector positions into channel values, and setColorInCar sends the colour to the car
 * controller. The colour is saved when a touch ends after a drag. Ending a touch on the toggle
 * button turns the neon on or off.
 */
using UnityEngine;


public class RGBBarNeon : MonoBehaviour {

    /// <summary>
    /// These are the handles whose positions define the colour. The drag branch runs only when the
    /// hit object's name matches a case in OnPointerHold.
    /// </summary>
    [SerializeField]
    [Header("Selector Colors")]
    GameObject selectorRed;
    [SerializeField]
    GameObject selectorGreen;
    [SerializeField]
    GameObject selectorBlue;

    /// <summary>
    /// Each bar's x scale is set to 1.85 times the x distance between the bar and its selector, so
    /// the bar stretches as the selector moves away.
    /// </summary>
    [SerializeField]
    [Header("Body Colors")]
    GameObject bodyRed;
    [SerializeField]
    GameObject bodyGreen;
    [SerializeField]
    GameObject bodyBlue;

    /// <summary>
    /// The left limit stands for channel value 0 and the right limit for 1.
    /// </summary>
    [Header("Limits")]
    [SerializeField]
    GameObject limitLeftRed;
    [SerializeField]
    GameObject limitRightRed;
    [SerializeField]
    GameObject limitLeftGreen;
    [SerializeField]
    GameObject limitRightGreen;
    [SerializeField]
    GameObject limitLeftBlue;
    [SerializeField]
    GameObject limitRightBlue;

    /// <summary>
    /// Index 0 is shown while neon is on and index 1 while it is off, so at least two sprites are
    /// needed.
    /// </summary>
    [Header("With Neon")]
    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private SpriteRenderer spriterenderer;
    bool withNeonState;

    /// <summary>
    /// The colour most recently computed, shared by drag handling, the car update and the save on
    /// touch end.
    /// </summary>
    Color newColor;

    /// <summary>
    /// Set by any drag and consumed by the next touch end, which saves newColor once.
    /// </summary>
    bool saveColor;

    void Start () {
        
    
        Color loadcolor = Configuration.Instance.getPlayerNeonColor();

        // Places the selector at the channel's fraction of the limit span, measured from the left
        // limit's x. Example: limits 2 apart and a red value of 0.25 put the selector 0.5 to the
        // right of the left limit.
        float totalXred = Vector3.Distance(limitLeftRed.transform.localPosition, limitRightRed.transform.localPosition);
        float percentXred = loadcolor.r * 100;
        float localPosXred = (percentXred * totalXred) / 100;
        selectorRed.transform.localPosition = new Vector3(limitLeftRed.transform.localPosition.x + localPosXred, selectorRed.transform.localPosition.y, selectorRed.transform.localPosition.z);

        float totalXgreen = Vector3.Distance(limitLeftGreen.transform.localPosition, limitRightGreen.transform.localPosition);
        float percentXgreen = loadcolor.g * 100;
        float localPosXgreen = (percentXgreen * totalXgreen) / 100;
        selectorGreen.transform.localPosition = new Vector3(limitLeftGreen.transform.localPosition.x + localPosXgreen, selectorGreen.transform.localPosition.y, selectorGreen.transform.localPosition.z);

        float totalXblue = Vector3.Distance(limitLeftBlue.transform.localPosition, limitRightBlue.transform.localPosition);
        float percentXblue = loadcolor.b * 100;
        float localPosXblue = (percentXblue * totalXblue) / 100;
        selectorBlue.transform.localPosition = new Vector3(limitLeftBlue.transform.localPosition.x + localPosXblue, selectorBlue.transform.localPosition.y, selectorBlue.transform.localPosition.z);

        // Example: with the bar at x 0 and the selector at x 0.5, the bar's x scale becomes 0.925.
        float escaladoRed = Mathf.Abs(bodyRed.transform.localPosition.x - selectorRed.transform.localPosition.x);
        bodyRed.transform.localScale = new Vector3(escaladoRed * 1.85f, bodyRed.transform.localScale.y, bodyRed.transform.localScale.z);

        float escaladoGreen = Mathf.Abs(bodyGreen.transform.localPosition.x - selectorGreen.transform.localPosition.x);
        bodyGreen.transform.localScale = new Vector3(escaladoGreen * 1.85f, bodyGreen.transform.localScale.y, bodyGreen.transform.localScale.z);

        float escaladoBlue = Mathf.Abs(bodyBlue.transform.localPosition.x - selectorBlue.transform.localPosition.x);
        bodyBlue.transform.localScale = new Vector3(escaladoBlue * 1.85f, bodyBlue.transform.localScale.y, bodyBlue.transform.localScale.z);

        newColor = Configuration.Instance.getPlayerNeonColor();
        // The saved colour is applied to the car whether or not neon is currently enabled.
        setColorInCar();

        withNeonState = Configuration.Instance.getWithNeon();
        if (withNeonState)
        {
            spriterenderer.sprite = sprites[0];
            withNeonState = true;
        }
        else
        {
            spriterenderer.sprite = sprites[1];
            withNeonState = false;
        }
    }

    void Update () {
        leerTouch();
    }


    private void OnPointerHold(Vector3 position)
    {
        // Casts only through the camera named "GUI Camera", up to 10 units. Targets therefore need
        // colliders within that range.
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.name == "GUI Camera")
            {
                Ray ray = cam.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                Physics.Raycast(ray, out hit, 10f);
                // The raycast result is not checked; hit.transform stays null when nothing was
                // hit, and this test skips that case.
                if (hit.transform)
                {
                    GameObject obj = hit.transform.gameObject;
                    switch (obj.name)
                    {
                        case "SelectorRedNeon":
                            {
                                // Moves the selector, then rescales its bar, then recomputes all
                                // three channels before sending the colour to the car.
                                pointerDrag(cam, obj, position);
                                float escalado = Mathf.Abs(bodyRed.transform.localPosition.x - selectorRed.transform.localPosition.x);
                                bodyRed.transform.localScale = new Vector3(escalado * 1.85f, bodyRed.transform.localScale.y, bodyRed.transform.localScale.z);
                                calculateColor();
                                setColorInCar();
                                saveColor = true;
                            }
                            break;
                        case "SelectorGreenNeon":
                            {
                                pointerDrag(cam, obj, position);
                                float escalado = Mathf.Abs(bodyGreen.transform.localPosition.x - selectorGreen.transform.localPosition.x);
                                bodyGreen.transform.localScale = new Vector3(escalado * 1.85f, bodyGreen.transform.localScale.y, bodyGreen.transform.localScale.z);
                                calculateColor();
                                setColorInCar();
                                saveColor = true;
                            }
                            break;
                        case "SelectorBlueNeon":
                            {
                                pointerDrag(cam, obj, position);
                                float escalado = Mathf.Abs(bodyBlue.transform.localPosition.x - selectorBlue.transform.localPosition.x);
                                bodyBlue.transform.localScale = new Vector3(escalado * 1.85f, bodyBlue.transform.localScale.y, bodyBlue.transform.localScale.z);
                                calculateColor();
                                setColorInCar();
                                saveColor = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    private void switchWithNeon()
    {
        // Reads the stored state rather than the field, flips it, stores it and updates the sprite
        // and the car's lights. Turning neon on also reapplies the current colour. An object
        // tagged "PlayerCar" with a CarController is required.
        withNeonState = Configuration.Instance.getWithNeon();
        if (withNeonState)
        {
            spriterenderer.sprite = sprites[1];
            withNeonState = false;
            Configuration.Instance.setWithNeon(false);
            GameObject.FindGameObjectWithTag("PlayerCar").GetComponent<CarController>().setOffNeonLight(false);
        }
        else
        {
            spriterenderer.sprite = sprites[0];
            withNeonState = true;
            Configuration.Instance.setWithNeon(true);
            GameObject.FindGameObjectWithTag("PlayerCar").GetComponent<CarController>().setOffNeonLight(true);
            calculateColor();
            setColorInCar();
        }


    }

    private void OnPointerUp(Vector3 position)
    {
        // Saving happens on any touch end after a drag, wherever the finger is lifted, and before
        // the toggle button is checked.
        if (saveColor)
        {
            Configuration.Instance.setPlayerNeonColor(newColor);
        }
        saveColor = false;

        foreach(Camera cam in Camera.allCameras)
        {
            if(cam.name == "GUI Camera")
            {
                Ray ray = cam.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                Physics.Raycast(ray, out hit, 10f);
                if (hit.transform)
                {
                    GameObject obj = hit.transform.gameObject;
                    switch (obj.name)
                    {
                        case "Btn_WithNeon":
                            {
                                switchWithNeon();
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
    /// Converts the touch to world space through the GUI camera and moves only the selector's x.
    /// The move happens only when the point lies strictly between the limits; a point outside
    /// leaves the selector where it was instead of clamping it to the edge.
    /// </summary>
    private void pointerDrag(Camera cam, GameObject go, Vector3 pos)
    {
        Vector3 vec = cam.ScreenToWorldPoint(pos);
        Vector3 provisional = go.transform.position;

        if (go.name == "SelectorRedNeon")
        {
            if (vec.x < limitRightRed.transform.position.x )
            {
                if (vec.x > limitLeftRed.transform.position.x)
                {
                    provisional.x = vec.x;
                    go.transform.position = provisional;
                }
            }
        }
        if (go.name == "SelectorGreenNeon")
        {
            if (vec.x < limitRightGreen.transform.position.x)
            {
                if (vec.x > limitLeftGreen.transform.position.x)
                {
                    provisional.x = vec.x;
                    go.transform.position = provisional;
                }
            }
        }
        if (go.name == "SelectorBlueNeon")
        {
            if (vec.x < limitRightBlue.transform.position.x)
            {
                if (vec.x > limitLeftBlue.transform.position.x)
                {
                    provisional.x = vec.x;
                    go.transform.position = provisional;
                }
            }
        }
    }

    private void calculateColor()
    {
        // Each span is left minus right, which is negative when the left limit lies to the left.
        // Abs below turns the ratio positive. Example: limits at -1 and 1 with the selector at 0.5
        // give 1.5 / -2 → 0.75.
        float totalX_red = limitLeftRed.transform.position.x - limitRightRed.transform.position.x;
        float totalX_green = limitLeftGreen.transform.position.x - limitRightGreen.transform.position.x;
        float totalX_blue = limitLeftBlue.transform.position.x - limitRightBlue.transform.position.x;
        // Vector3.Distance is measured in 3D, so any y or z offset between the selector and its
        // left limit also adds to the channel value.
        float colorRed = Mathf.Abs(Vector3.Distance(selectorRed.transform.position, limitLeftRed.transform.position) / totalX_red);
        float colorGreen = Mathf.Abs(Vector3.Distance(selectorGreen.transform.position, limitLeftGreen.transform.position) / totalX_green);
        float colorBlue = Mathf.Abs(Vector3.Distance(selectorBlue.transform.position, limitLeftBlue.transform.position) / totalX_blue);
        newColor = new Color(colorRed, colorGreen, colorBlue);
    }

    private void setColorInCar()
    {
        // The car is looked up by tag on every call.
        CarController playerCar = GameObject.FindGameObjectWithTag("PlayerCar").GetComponent<CarController>();
        playerCar.setColorNeonLight(newColor);
    }

    /// <summary>
    /// Moved touches drive dragging and Ended touches finish it. A press that never moves does not
    /// move a selector, and each touch present in a frame is handled on its own.
    /// </summary>
    private void leerTouch()
    {
        foreach (Touch touch in Input.touches)
        {
            Vector3 pos = Vector3.zero;
            pos.x = touch.position.x;
            pos.y = touch.position.y;
            if (touch.phase == TouchPhase.Moved)
            {
                OnPointerHold(pos);
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(pos);
            }
        }
    }
}
