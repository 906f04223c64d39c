/*
 * Shows a popup that grants a coin reward once. Releasing a touch on "btn_accept" through the "GUI
 * Camera", or pressing Escape, adds 1500 coins and saves the store. It then refreshes the car
 * selection money label when that object exists and destroys the popup.
 */
using UnityEngine;

public class GUIRewards : MonoBehaviour
{
	void Start ()
    {
	}

	private void Update ()
    {
		leerTouch();
	}

    private void darRewards()
    {
        // Destroy waits for the frame's end, so a second accept in the same frame grants nothing.
        if (!enabled)
            return;
        enabled = false;
        Market.Store.Instance.Give(Market.Store.Instance.FindCoin(), Mathf.Floor(1500.0f));
		Market.Store.Instance.Save();

        if(GameObject.Find("GuiCarSelection"))
            GameObject.Find("GuiCarSelection").GetComponent<GuiCarSelection>().refreshLabelMoney();
        
        // Destroying the popup stops its Update.
        Destroy(gameObject);
    }

	private void leerTouch()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            darRewards();
        }

		foreach (Touch touch in Input.touches)
		{
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerUp(position);
			}
		}
	}

	/// <summary>
	/// Checks every camera named "GUI Camera" and casts up to 10 units with no layer mask. There is
	/// no press check, so a release alone triggers the button.
	/// </summary>
	private void OnPointerUp(Vector3 position)
	{
		foreach (Camera cam in Camera.allCameras) 
		{
			if(cam.name == "GUI Camera")
			{
				Ray ray = cam.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();	
				
				if(Physics.Raycast(ray, out hit, 10.0f))
				{
					GameObject button = hit.transform.gameObject;
					switch(button.name)
					{
						case "btn_accept":
							darRewards();
							break;
						default:
							break;
					}
				}
			}
		}
	}
}
