/*
 * Runs the car selection screen: one car is shown at a time, and the player can turn it by
 * dragging, cycle car types, buy locked cars and upgrades, or leave for other scenes. leerTouch
 * splits touches by phase. A press records the hit object in firstButton, a drag over the rotation
 * area turns the car, and a release fires a button only when it hits that same object. Buying
 * opens a confirm popup and stores the choice in _buyType, which the yes button reads later. After
 * each purchase showCarInfo re-reads the store to refresh bars, prices and button visibility.
 */
using UnityEngine;
using System;

public class GuiCarSelection : MonoBehaviour
{
    private enum eGUIState { GUIPrincipal = 0, GUIPaint, GUIPatente};
    /// <summary>
    /// _buyType is set when a buy button opens the confirm popup and read by btn_confirm_yes, so
    /// the last buy button pressed decides what is bought.
    /// </summary>
    private enum eBuyType { Car = 0, Engine, Handling, Brake};

    eBuyType _buyType = eBuyType.Car;
    /// <summary>
    /// Mask used by the press, drag and release raycasts.
    /// </summary>
    [SerializeField]
    private LayerMask Layer;

	/// <summary>
	/// Main-state buttons: setGUIState shows them in GUIPrincipal and hides them in the other
	/// states.
	/// </summary>
	[SerializeField]
    private GameObject[] btns_GUI1;
    
	[SerializeField]
	private GameObject btn_play;
    
	[SerializeField]
	private GameObject Ob_buy;
    
	[SerializeField]
	private GameObject btn_buy;
    
	[SerializeField]
	private GameObject btn_engine;
    
	[SerializeField]
	private GameObject btn_handling;
    
	[SerializeField]
	private GameObject btn_brake;
    
	[SerializeField]
	private GameObject GuiConfirmPrefab;
    
	[SerializeField]
	private TextMesh LabelMoney;
    
	[SerializeField]
	private TextMesh LabelCarPrice;
    
	[SerializeField]
	private TextMesh LabelUpgradeEnginePrice;
    
	[SerializeField]
	private TextMesh LabelUpgradeBrakePrice;
    
	[SerializeField]
	private TextMesh LabelUpgradeHandlingPrice;

	[SerializeField]
	private LevelBar _levelSpeed;

	[SerializeField]
	private LevelBar _levelHandling;

	[SerializeField]
	private LevelBar _levelBrake;

    [SerializeField]
	private Transform _base;

	[SerializeField]
	private GameObject GUIRewards;

    /// <summary>
    /// _selectedCarType chooses the prefab and the store tickets; _selectedCar is the spawned
    /// instance, replaced whenever the type changes.
    /// </summary>
    private ePlayerCarType _selectedCarType;
    private GameObject _selectedCar;
    
	private GameObject _guiConfirm;

	/// <summary>
	/// Screen x of the previous touch sample. rotateCar(float) turns by the gap to the new x, so
	/// every touch phase refreshes it.
	/// </summary>
	private float _lastX;
    
	/// <summary>
	/// Set by a drag over the rotation area and cleared at the end of each Update, so it covers
	/// only the current frame.
	/// </summary>
	private bool rotateAreaTouched = false;

	/// <summary>
	/// Object hit by the latest press. A release acts only on this same object, so sliding off a
	/// button cancels it.
	/// </summary>
	private GameObject firstButton;
    
	private eGUIState guiState = eGUIState.GUIPrincipal;

	// Use this for initialization
	void Start ()
	{
        transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1.0f);
        LabelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0");

        // Starts on the car type stored in Configuration; btn_play writes the chosen type back.
        _selectedCarType = Configuration.Instance.getPlayerCarType();
        instantiatePlayerCar();
	}

    public void refreshLabelMoney()
    {
        LabelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0");
    }

	private void Update ()
	{
        // Keeps only the car's height each frame, pinning it to the vertical axis through the
        // origin so it can drop but not drift sideways.
        _selectedCar.transform.position = new Vector3(0, _selectedCar.transform.position.y, 0);
		leerTouch();
		
        if(rotateAreaTouched == false)
		    rotateCar();
		rotateAreaTouched = false;
	}

	private void OnPointerUp(Vector3 position)
	{
		_lastX = position.x;

		foreach (Camera cam in Camera.allCameras) 
		{
			if(cam.name == "GUI Camera")
			{
				Ray ray = cam.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();	
			
				// The release ray reaches 30 units and the press ray 10; both use Layer.
				if(Physics.Raycast(ray, out hit, 30.0f, Layer))
				{
					GameObject button = hit.transform.gameObject;

					// Any hit on the masked layer disables the camera orbit. Only a release on
					// "DragCollider" enables it again.
					GameObject.Find ("Main Camera").GetComponent<DragMouseOrbit>().enabled = false;

					// A press-and-release on the same object counts as a tap; otherwise the
					// release does nothing beyond the steps above.
					if(firstButton == button)
					{
						switch(button.name)
						{
							case "btn_right":
								showNextCar();
								break;

							case "btn_left":
								showPrevCar();
								break;

							case "btn_back":
                                // From GUIPrincipal, back leaves the scene; from the other states
                                // it returns to GUIPrincipal, which re-aims the camera and
                                // restores the main buttons.
                                switch (guiState)
                                {
                                    case eGUIState.GUIPrincipal:
                                        Application.LoadLevel("2_MainMenu");
                                        break;
                                    case eGUIState.GUIPaint:
                                        guiState = eGUIState.GUIPrincipal;
                                        setGUIState();
                                        break;
                                    case eGUIState.GUIPatente:
                                        guiState = eGUIState.GUIPrincipal;
                                        setGUIState();
                                        break;
                                    default:
                                        break;
                                }
								break;

							case "btn_play":
                                // showCarInfo shows btn_play only for unlocked cars, so only such
                                // a type is saved here.
                                Configuration.Instance.setPlayerCarType(_selectedCarType);
                                Application.LoadLevel("SceneModeSelection");
								break;

							case "btn_Patente":
								guiState = eGUIState.GUIPatente;
								setGUIState();
								turnCarToPatente();
								break;

                            case "btn_Rewards":
                                // Each tap spawns a new rewards popup, which pays out and destroys
                                // itself on accept.
                                GameObject.Find("CGAds").GetComponent<CGAds>().ShowInterstital(true);
                                Instantiate(GUIRewards);
                                break;

							case "btn_buy":
                                _buyType = eBuyType.Car;
							    // The popup is placed at this GUI's x and y at depth 0.
							    // _guiConfirm keeps the handle that yes and no destroy.
							    _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
								break;

                            case "btn_buyupgradeEngine":
                                _buyType = eBuyType.Engine;
							    _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
								break;

                            case "btn_buyupgradeHandling":
                                _buyType = eBuyType.Handling;
							    _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
								break;
                                
                            case "btn_buyupgradeBrake":
                                _buyType = eBuyType.Brake;
							    _guiConfirm = (GameObject)Instantiate(GuiConfirmPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
								break;

							case "btn_confirm_yes":
                                switch (_buyType)
                                {
                                    case eBuyType.Car:
                                        buyCar();
                                        break;
                                    case eBuyType.Engine:
                                        buyUpgrade(eUpgradeType.Engine);
                                        break;
                                    case eBuyType.Handling:
                                        buyUpgrade(eUpgradeType.Handling);
                                        break;
                                    case eBuyType.Brake:
                                        buyUpgrade(eUpgradeType.Brake);
                                        break;
                                }
								Destroy(_guiConfirm);
								break;

							case "btn_confirm_no":
								Destroy(_guiConfirm);
								break;

                            case "btn_store":
                                Application.LoadLevel("SceneStore");
                                break;

							case "DragCollider":
								GameObject.Find ("Main Camera").GetComponent<DragMouseOrbit>().enabled = true;
								break;

                            case "btn_NextRin":
                                showNextRin();
                                break;

                            case "btn_PrevRin":
                                showPrevRin();
                                break;

							default:
								break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns the car to yaw 90 while setGUIState moves the camera to the "Matricula" object.
	/// </summary>
	private void turnCarToPatente()
	{
		_selectedCar.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0.0f));
	}

	/// <summary>
	/// Only a drag over "area_rotation" turns the car. _lastX is updated afterwards, so the next
	/// Moved sample measures from this point.
	/// </summary>
	private void OnPointerHold(Vector3 position)
	{
		foreach (Camera cam in Camera.allCameras) 
		{
			if(cam.name == "GUI Camera")
			{
				Ray ray = cam.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
			
				if(Physics.Raycast(ray, out hit, 10.0f, Layer))
				{
					GameObject button = hit.transform.gameObject;
					
					switch(button.name)
					{
						case "area_rotation":
							rotateCar(position.x);
							rotateAreaTouched = true;
							break;
						default:
							break;
					}
				}
			}
		}

		_lastX = position.x;
	}

	/// <summary>
	/// If the ray hits nothing, firstButton keeps its earlier value.
	/// </summary>
	private void OnPointerDown(Vector3 position)
	{
		foreach (Camera cam in Camera.allCameras) 
		{
			if(cam.name == "GUI Camera")
			{
				Ray ray = cam.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
			
				if(Physics.Raycast(ray, out hit, 10.0f, Layer))
				{
					firstButton = hit.transform.gameObject;
				}
			}
		}
	}

	/// <summary>
	/// Escape leaves for the main menu from any state. Began and Ended set _lastX before their
	/// handlers, so a new drag starts measuring at the touch point; Stationary and Canceled touches
	/// are ignored.
	/// </summary>
	private void leerTouch()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			Application.LoadLevel("2_MainMenu");
		}


		foreach (Touch touch in Input.touches)
		{
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			
			if (touch.phase == TouchPhase.Ended)
			{
				_lastX = position.x;
				OnPointerUp(position);
			}
			else if (touch.phase == TouchPhase.Began)
			{
				_lastX = position.x;
				OnPointerDown(position);
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				OnPointerHold(position);
			}
		}
	}

	private void rotateCar()
	{
	}

	/// <summary>
	/// Turns by half a degree per pixel, with a leftward drag raising yaw; e.g. _lastX 400 and x
	/// 380 give +10 degrees. The car copies the base's full rotation, so the two stay aligned.
	/// </summary>
	private void rotateCar(float pPointX)
	{
		Vector3 auxRot = _base.rotation.eulerAngles;
        auxRot.y += (_lastX - pPointX) * 0.5f;

        _selectedCar.transform.rotation = Quaternion.Euler(auxRot);
        _base.rotation = Quaternion.Euler(auxRot);
	}

	/// <summary>
	/// Spawns the prefab for _selectedCarType at height 0.9, facing yaw 135, and gives it a
	/// downward speed of 10 so it drops onto the base. It then removes the car's AudioListener and
	/// refreshes the info panel.
	/// </summary>
	private void instantiatePlayerCar()
	{
		if(_selectedCar != null)
			Destroy(_selectedCar);

		_selectedCar = (GameObject)Instantiate (GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getPlayerCar(_selectedCarType), new Vector3(0,0.9f,0), new Quaternion(0,0,0,0));
		_selectedCar.transform.rotation = Quaternion.Euler(new Vector3(0.0f,135.0f,0.0f));
		_selectedCar.GetComponent<Rigidbody>().velocity = new Vector3(0.0f, -10.0f, 0.0f);

		Destroy (_selectedCar.GetComponent<AudioListener>());

		showCarInfo();
	}

	private void showNextColor()
	{
		CarController carController = _selectedCar.GetComponent<CarController>();
		carController.setPlayerColor();
	}

	private void showPrevColor()
	{
		CarController carController = _selectedCar.GetComponent<CarController>();
		carController.setPlayerColor();
	}

    private void showNextRin()
    {
        CarController carController = _selectedCar.GetComponent<CarController>();
        carController.setNextRin();
    }

    private void showPrevRin()
    {
        CarController carController = _selectedCar.GetComponent<CarController>();
        carController.setPrevRin();
    }

	private void showNextCar()
	{
		// Treats Car4L as the first type and MaxCars as one past the last, so next wraps to Car4L
		// and previous wraps from Car4L to CarMcLaren.
		_selectedCarType = _selectedCarType + 1 == ePlayerCarType.MaxCars ? ePlayerCarType.Car4L : _selectedCarType + 1;
		instantiatePlayerCar();
	}

	private void showPrevCar()
	{
		_selectedCarType = _selectedCarType == ePlayerCarType.Car4L ? ePlayerCarType.CarMcLaren : _selectedCarType - 1;
		instantiatePlayerCar();
	}

	/// <summary>
	/// A car counts as unlocked when its ticket Quantity is above 0. Locked cars show their price
	/// and the buy panel, and btn_buy appears only when the price is within the coin stock.
	/// </summary>
	public void showCarInfo()
	{
		CarController carController = _selectedCar.GetComponent<CarController>();
		carController.loadUpgrades();

        _levelSpeed.setLevel(carController.engine.getLevel(), carController.engine.getMaxLevel(), carController.engine.getNextLevel());
        _levelBrake.setLevel(carController.breakSystem.getLevel(), carController.breakSystem.getMaxLevel(), carController.breakSystem.getNextLevel());
        _levelHandling.setLevel(carController.handling.getLevel(), carController.handling.getMaxLevel(), carController.handling.getNextLevel());

		Market.TicketCar ticketCar = Market.Store.Instance.FindCarTicket(_selectedCarType);
        bool IsUnlocked = ticketCar.Quantity > 0;

		btn_play.SetActive(IsUnlocked);
		Ob_buy.SetActive(!IsUnlocked);
		// Upgrade buttons first follow the unlock state; showUpgradeLevel below can only hide
		// them, so this order matters.
		btn_engine.SetActive(IsUnlocked);
		btn_handling.SetActive(IsUnlocked);
		btn_brake.SetActive(IsUnlocked);
        string priceCar = string.Empty;
        if(!IsUnlocked)
            priceCar = ticketCar.getPrice.ToString("n0");
        LabelCarPrice.text = priceCar;

		if(ticketCar.getPrice <= Market.Store.Instance.FindCoin().Stock)
			btn_buy.SetActive(true);
		else
            btn_buy.SetActive(false);

        showUpgradeLevel(eUpgradeType.Engine);
        showUpgradeLevel(eUpgradeType.Brake);
        showUpgradeLevel(eUpgradeType.Handling);
	}

    /// <summary>
    /// At or above Common.cMaxUpgrade the price label is empty and the button hides. Below it, the
    /// price shows, but the button still hides if the price exceeds the coins; e.g. price 2000 with
    /// 1500 coins shows the label without the button.
    /// </summary>
    private void showUpgradeLevel(eUpgradeType pType)
    {
        Market.TicketCarUpgrade ticketCarUpgrade = Market.Store.Instance.FindUpgradeTicket(_selectedCarType, pType);
        float money = Market.Store.Instance.FindCoin().Stock;

        string price = string.Empty;

        if (ticketCarUpgrade.upgradeLevel < Common.cMaxUpgrade)
            price = ticketCarUpgrade.actualPrice.ToString("n0");

        switch (pType)
        {
            case eUpgradeType.Engine:
                LabelUpgradeEnginePrice.text = price;
                break;
            case eUpgradeType.Brake:
                LabelUpgradeBrakePrice.text = price;
                break;
            case eUpgradeType.Handling:
                LabelUpgradeHandlingPrice.text = price;
                break;
        }

        if (ticketCarUpgrade.upgradeLevel >= Common.cMaxUpgrade || ticketCarUpgrade.actualPrice > money)
        {
            switch (pType)
            {
                case eUpgradeType.Engine:
                    btn_engine.SetActive(false);
                    break;
                case eUpgradeType.Brake:
                    btn_brake.SetActive(false);
                    break;
                case eUpgradeType.Handling:
                    btn_handling.SetActive(false);
                    break;
            }
        }
    }

	/// <summary>
	/// Buys only when the car has no ticket yet. It then counts every ePlayerCarType value whose
	/// ticket Quantity is 0 and reports the achievement when that count is exactly 1. The count
	/// runs even when nothing was bought.
	/// </summary>
	private void buyCar()
	{
		int carsWithoutTicket;

		Market.TicketCar ticketCar = Market.Store.Instance.FindCarTicket(_selectedCarType);

		if(ticketCar.Quantity == 0)
		{
			Market.Store.Instance.buyCar(ticketCar);
			showCarInfo();
            LabelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0");
		}

		carsWithoutTicket = 0;
		foreach (ePlayerCarType item in Enum.GetValues(typeof(ePlayerCarType)))
		{
			Market.TicketCar t = Market.Store.Instance.FindCarTicket(item);
			if(t.Quantity == 0)
				carsWithoutTicket++;
		}

		if(carsWithoutTicket == 1)
		{
            CGAdsSocial.Instance.NormalAcheivement("ACHIEVEMENT_ID_1", 100);
		}
	}

    private void buyUpgrade(eUpgradeType pType)
    {
        Market.TicketCarUpgrade ticketCarUpgrade = Market.Store.Instance.FindUpgradeTicket(_selectedCarType, pType);

        // Below the maximum level it buys, then refreshes the panel and the money label.
        if (ticketCarUpgrade.upgradeLevel < Common.cMaxUpgrade)
        {
            Market.Store.Instance.buyCarUpgrade(ticketCarUpgrade);
            showCarInfo();
            LabelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0");
        }
    }

	/// <summary>
	/// GUIPrincipal aims the camera's CameraCarSelection at "InitialPosCam" and shows btns_GUI1.
	/// GUIPatente aims it at "Matricula" and hides them. GUIPaint only hides them, leaving the
	/// camera where it is.
	/// </summary>
	public void setGUIState()
	{
		switch (guiState)
		{
			case eGUIState.GUIPrincipal:
				GameObject.Find("Main Camera").GetComponent<CameraCarSelection>().setTarget(GameObject.Find("InitialPosCam"));
				foreach (GameObject btn in btns_GUI1)
				{
					btn.SetActive(true);
				}
				break;
			case eGUIState.GUIPaint:
				foreach (GameObject btn in btns_GUI1)
				{
					btn.SetActive(false);
				}
				break;
			case eGUIState.GUIPatente:
				GameObject.Find("Main Camera").GetComponent<CameraCarSelection>().setTarget(GameObject.Find("Matricula"));
				foreach (GameObject btn in btns_GUI1)
				{
					btn.SetActive(false);
				}
				break;
			default:
				break;
		}
	}
}
