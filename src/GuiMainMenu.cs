/*
 * Drives the main menu. Start scales it by the Configuration factors, destroys the leaderboard
 * button when no "LeaderBoard" object exists, and sets the leaderboard login flag once. A button
 * fires only when the press and the release land on the same object: OnPointerDown records
 * firstButton on Began, and OnPointerUp acts only if the release hits that object. Buttons load
 * scenes, call the social and ad helpers, open a rewards panel or start the remove-ads purchase,
 * whose callback hides its button. Escape quits the application unless an object tagged
 * "GUIRewards" exists.
 */
using UnityEngine;

//scene 2: menu principal
//este script se inicializa en el prefab
public class GuiMainMenu : MonoBehaviour
{

    /// <summary>
    /// Prefab for the options panel; not instantiated in this class.
    /// </summary>
    [SerializeField]
        private GameObject GuiInGameOptionsType;
    private GameObject _guiInGameOptions;

    [SerializeField]
        private GameObject _btn_removeads;

    [SerializeField]
        private GameObject _btn_rate;

    [SerializeField]
        private GameObject GUIRewards;
    /// <summary>
    /// Holds the object under the last touch that began and hit something. It is compared by
    /// reference on release and is only replaced by a later press that hits a collider.
    /// </summary>
    private GameObject firstButton;

    void Start()
    {
        //ajustar la aplicacion a la plataforma seleccionada en configuration
        this.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);

        // Find only sees active objects, so an inactive "LeaderBoard" also causes the button to be
        // removed.
        if (GameObject.Find("LeaderBoard") == null)
        {
            Destroy(GameObject.Find("btn_leaderboard"));
        }

        // The flag is only written the first time, when it is still unset.
        if (!Configuration.Instance.getLoginLeaderboardShowed())
        {
            Configuration.Instance.setLoginLeaderboardShowed();
        }
    }

    void Update()
    {
        leerTouch();
    }

    void setCoins()
    {
        // Mathf.Floor(5000000) is 5000000, so exactly that many coins are given. Save follows
        // Give, so the saved state includes them.
        Market.Store.Instance.Give(Market.Store.Instance.FindCoin(), Mathf.Floor(5000000)); //add 5 milliones
        Market.Store.Instance.Save();
    }
    void buySuccess(Market.ITransaction transaction)
    {
        Debug.Log("remove ads success");
        // Runs as the buyRemoveAds success callback and hides the button once the purchase
        // completes.
        _btn_removeads.SetActive(false);
    }

    void OnPointerUp(Vector3 position)
    {
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.name == "GUI Camera")
            {
                Ray ray = camera.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                // Unlike the other menus, no layer mask is passed here, so any collider within 10
                // units along the GUI camera ray can be hit.
                if (Physics.Raycast(ray, out hit, 10.0f))
                {
                    var initialObject = hit.transform.gameObject;

                    // For example, pressing btn_play and sliding off to release on btn_options
                    // gives two different objects, so neither button fires.
                    if (firstButton == initialObject)
                    {
                        switch (initialObject.name)
                        {
                            case "btn_play":
                                Application.LoadLevel("3_CarSelection");//carSelection scene by default
                                break;
                            case "btn_options":
                                Application.LoadLevel("SceneOptions");
                                break;
                            case "btn_leaderboard":
                                CGAdsSocial.Instance.ShowLeaderBoard();
                                break;
                            case "btn_rate":
                                CGAdsSocial.Instance.ShowAcheivement();
                                break;
                            case "btn_share":
                                CGAdsSocial.Instance.shareText("Fever Traffic Racer is a racing game. Have fun with your speed up to the limit. You are Ready?", "https://play.google.com/store/apps/details?id=com.IxraTix.FeverTrafficRacer");
                                break;
                            case "btn_rewardAds":
                                // The same tap shows an interstitial and creates the rewards
                                // panel.
                                GameObject.Find("CGAds").GetComponent<CGAds>().ShowInterstital(true);
                                Instantiate(GUIRewards);
                                break;
                            case "btn_removeads":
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

    void OnPointerDown(Vector3 position)
    {
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.name == "GUI Camera")
            {
                Ray ray = camera.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit, 10.0f))
                {
                    // Only a hit updates firstButton. A press on empty space leaves the previous
                    // object in place.
                    firstButton = hit.transform.gameObject;
                }
            }
        }
    }

    void leerTouch()
    {
        // Handle back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// FindWithTag only finds active objects. While a rewards panel with that tag is open,
			// Escape does not quit.
			if (GameObject.FindWithTag("GUIRewards") == null){
	            	Application.Quit();
			}
            
        }

        foreach (Touch touchObject in Input.touches)
        {
            Vector3 screenPos = Vector3.zero;
            screenPos.x = touchObject.position.x;
            screenPos.y = touchObject.position.y;
            // Ended is checked before Began, so a tap that begins and ends in one frame only runs
            // the release and compares against the previous firstButton.
            if (touchObject.phase == TouchPhase.Ended)
            {
                OnPointerUp(screenPos);
            }
            else if (touchObject.phase == TouchPhase.Began)
            {
                OnPointerDown(screenPos);
            }
        }
    }

    void OnDestroy()
    {
        
    }




}
