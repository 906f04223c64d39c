/*
 * Shows the end-of-game screen. On Start it saves the player's game info, counts a death, shows an
 * interstitial and resets the counter when the count hits 3, and adds one step to four incremental
 * achievements. A press stores the hit button, and a release fires only on that same object:
 * restarting the game, returning to car selection, or starting the remove-ads purchase.
 */
using UnityEngine;

public class GuiEndGame : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.LayerMask Layer;

    [SerializeField]
	private GameObject _btn_removeads;

    /// <summary>
    /// The scene's "Game" component, found once in Start; restart and music calls go through it.
    /// </summary>
    private Game _game;

    private GameObject firstButton;

	// Use this for initialization
	void Start ()
	{
        transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1.0f);
        _game = GameObject.Find("Game").GetComponent<Game>();
		_game.SavePlayerGameInfo();

        Configuration.Instance.addCountDie();
        // Only a count of exactly 3 shows the ad; the reset starts the next round of three.
        if (Configuration.Instance.getCountDie() == 3)
        {
            GameObject.Find("CGAds").GetComponent<CGAds>().ShowInterstital(false);
            Configuration.Instance.resetCountDie();
        }

        CGAdsSocial.Instance.IncrementalAcheivement("ACHIEVEMENT_ID_2", 1);
        CGAdsSocial.Instance.IncrementalAcheivement("ACHIEVEMENT_ID_3", 1);
        CGAdsSocial.Instance.IncrementalAcheivement("ACHIEVEMENT_ID_4", 1);
        CGAdsSocial.Instance.IncrementalAcheivement("ACHIEVEMENT_ID_5", 1);
	}

	private void Update ()
	{
		leerTouch();
	}

    /// <summary>
    /// Callback handed to buyRemoveAds; it hides the remove-ads button when the store reports
    /// success.
    /// </summary>
    private void buySuccess(Market.ITransaction transaction)
    {
        Debug.Log("remove ads success");
        _btn_removeads.SetActive(false);
    }    

	private void OnPointerUp(Vector3 position)
	{
		foreach (UnityEngine.Camera cam in UnityEngine.Camera.allCameras) 
		{
			if(cam.name == "GUI Camera")
			{
				UnityEngine.Ray ray = cam.ScreenPointToRay(position);
                UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();

				if(Physics.Raycast(ray, out hit, 10.0f, Layer))
				{
					UnityEngine.GameObject button = hit.transform.gameObject;

					// A press-and-release on the same object counts as a tap; a release elsewhere
					// does nothing.
					if(firstButton == button)
					{
						switch(button.name)
						{
							case "btn_restart":
							    _game.init();
								break;
                            case "btn_mainmenu":
                                // Switches back to the menu music before loading car selection.
                                _game.setMusic(false);
                                Application.LoadLevel("3_CarSelection");
                                break;
                            case "btn_removeads":
								// The result arrives later through buySuccess, not from this call.
								Market.Store.Instance.buyRemoveAds(buySuccess);
                                break;
							default:
								break;
						}
					}
				}
			}
		}
	}

	private void OnPointerDown(Vector3 position)
	{
		foreach (UnityEngine.Camera cam in UnityEngine.Camera.allCameras) 
		{
			if(cam.name == "GUI Camera")
			{
				UnityEngine.Ray ray = cam.ScreenPointToRay(position);
				UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();

				if(Physics.Raycast(ray, out hit, 10.0f, Layer))
				{
					// If the ray hits nothing, firstButton keeps its earlier value.
					firstButton = hit.transform.gameObject;
				}
			}
		}
	}

	/// <summary>
	/// Only Began and Ended phases are handled; moved, stationary and canceled touches are ignored.
	/// </summary>
	private void leerTouch()
	{
		foreach (Touch touch in Input.touches)
		{
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerUp(position);
			}
			else if (touch.phase == TouchPhase.Began)
			{
				OnPointerDown(position);
			}
		}
	}
}
