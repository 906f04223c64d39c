/*
 * Confirmation popup for unlocking all content. Start copies the show-unlock flag into _show and
 * hides Controls. Released touches are tested against Layer through the "GUI Camera". Yes starts
 * the purchase, and on success refreshes the car info of an active "GuiCarSelection" object, if
 * one exists, and destroys the popup. No destroys the popup at once.
 */
using UnityEngine;

public class GuiUnlockAll : MonoBehaviour {

    //****************************
    //VARIABLES
    //****************************

    //raytrace
    //shows what gui button is selected
    [SerializeField]
    private LayerMask Layer;

    [SerializeField]
    private GameObject Controls;

    /// <summary>
    /// Copied from Configuration in Start.
    /// </summary>
    private bool _show;

    //****************************
    //USED FOR INIT
    //****************************
    // Use this for initialization
    void Start()
    {
        _show = Configuration.Instance.getShowUnlockGui();
        Controls.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        leerTouch();
    }

    //****************************
    //PURCHASE
    //****************************
    void clickUnlockAll(bool pValue)
    {
        // Only true starts the purchase; false does nothing.
        if (pValue == true)
        {
            Market.Store.Instance.BuyUnlockAll(this.buyUnlockAllSuccess);
        }
    }

    void buyUnlockAllSuccess(Market.ITransaction transaction)
    {
        Debug.Log("UnlockAll success");
        // The car selection object may not be active in this scene, so its refresh is skipped when
        // Find returns null.
        GameObject carSelection = GameObject.Find("GuiCarSelection");
        if (carSelection != null)
        {
            carSelection.GetComponent<GuiCarSelection>().showCarInfo();
        }
        // The popup is destroyed only on success, so a purchase that never succeeds leaves it
        // open.
        Destroy(this.gameObject);
    }

	void noBuy(){
		Destroy(this.gameObject);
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
                        case "btn_unlock_no":                            
                            noBuy();
                            break;
                        case "btn_unlock_yes":
                        	Debug.Log(" unlock");
                            clickUnlockAll(true);
                            break;
                    }
                }
            }
        }

    }

    //****************************
    //ENTRADA
    //****************************

    void leerTouch()
    {
        //detect back Button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape loads mode selection instead of only closing the popup.
            Application.LoadLevel("SceneModeSelection");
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
