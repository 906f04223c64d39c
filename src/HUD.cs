/*
 * Turns touch, keyboard and accelerometer input into two axes for the player car. Each frame
 * Update clears the touch flags and, only in the play state, reads touches, then keyboard axes
 * (which also converts the flags to axes), then the accelerometer, which runs last so that it sets
 * ejeX in tilt mode. ejeY and ejeX are pushed to the player car's inputer every frame, as zeros
 * outside play.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	[SerializeField] LayerMask Layer;
	
    float ejeX = 0.0f;
	float ejeY = 0.0f;
    bool TouchAccelerate = false;
	bool TouchTurnLeft = false;
	bool TouchTurnRight = false;
	bool TouchBrake = false;
	bool TouchHorn = false;
	
	Camera _guiCamera;
	Game _game;
	CarController car = null;
	
	[SerializeField] GameObject Input1;
	[SerializeField] GameObject Input2;
	[SerializeField] GameObject Input3;
	
	/// <summary>
	/// Only three turn/accelerate pairings show a layout: tilt with touch area, touch buttons with
	/// touch buttons, and touch area with automatic acceleration. Any other pairing leaves all
	/// three hidden.
	/// </summary>
	public void init(){
	sInputMode aInput = Configuration.Instance.getInputMode();
			Input1.SetActive( false);
			Input2.SetActive( false);
			Input3.SetActive( false);
			
			if( aInput.turnMode == eInputMode.turnAccelerometer){
				if( aInput.accelerateMode == eInputMode.accelerateTouchArea){
					Input1.SetActive( true);
				}
			}
			else if( aInput.turnMode == eInputMode.turnTouchButton){
				if( aInput.accelerateMode == eInputMode.accelerateTouchButton){
					Input2.SetActive( true);
				}
			}
			else if( aInput.turnMode == eInputMode.turnTouchArea){
				if( aInput.accelerateMode == eInputMode.accelerateAutomatic){
					Input3.SetActive( true);
				}
			}
	}
	
	void Start () {
	
	transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);
	
		ejeX = 0.0f;
		ejeY = 0.0f;
		TouchAccelerate = false;
		TouchTurnLeft = false;
		TouchTurnRight = false;
		TouchBrake = false;
		TouchHorn = false;
		
		// If several cameras are named "GUI Camera", the last one found is kept, and the pointer
		// handlers cast their rays through it.
		foreach( Camera c in Camera.allCameras ){
			if( c.name == "GUI Camera" ){
				_guiCamera = c;
			}
	    }

		_game = GameObject.Find("Game").GetComponent<Game>();
		car = null;
		init();
	}
	
	/// <summary>
	/// Sets the held-control flag for the control under the pointer, within 20 units on the Layer
	/// mask; flags only become true here and are cleared at the start of Update.
	/// </summary>
	void OnPointerHold( Vector3 position ){
		Ray aRay = _guiCamera.ScreenPointToRay( position );
		RaycastHit aHit;
		aHit = new RaycastHit();
		if( Physics.Raycast( aRay, out aHit, 20, Layer) ){
			GameObject hitObject = aHit.transform.gameObject;
           	switch( hitObject.name ){
           	case "btn_accelerate":
				TouchAccelerate = true;
				break;
			case "btn_brake":
				TouchBrake = true;
				break;
			case "area_brake":
				TouchBrake = true;
				break;
			case "area_accelerate":
				TouchAccelerate = true;
				break;
           	case "btn_left":
				TouchTurnLeft = true;
				break;
			case "btn_right":
				TouchTurnRight = true;
				break;
			case "area_turn_left":
				TouchTurnLeft = true;
				break;
			case "area_turn_right":
				TouchTurnRight = true;
				break;
			default:
				break;
			}
	   	}
	}
	
	/// <summary>
	/// Handles the one-shot buttons (horn, camera switch and pause) on the first frame of a touch,
	/// with a 10-unit ray.
	/// </summary>
	void OnPointerDown( Vector3 position ){
		Ray aRay = _guiCamera.ScreenPointToRay( position );
		RaycastHit aHit;
		aHit = new RaycastHit();
		if( Physics.Raycast( aRay, out aHit, 10, Layer)){
			GameObject hitObject = aHit.transform.gameObject;
           	switch( hitObject.name ){
			case "btn_horn":
				TouchHorn = true;
				break;
			case "btn_camara":
				GameObject.Find("Main Camera").GetComponent<CameraController>().changeCamera();
				break;
			case "btn_pause":
				_game.setGameState( eGameState.pause);
				break;
			default:
				break;
			}
		}
	}
	
	bool leerTouch(){
	
		if (Input.GetKeyDown(KeyCode.Escape)) {
			_game.setGameState( eGameState.pause);
		}
	
		// Began touches go to the one-shot handler, and every other phase, Ended included, is
		// treated as a hold.
		foreach (Touch touch in Input.touches) {
			Vector3 pos = Vector3.zero;
			pos.x = touch.position.x;
			pos.y = touch.position.y;
			if (touch.phase == TouchPhase.Began) {
					OnPointerDown( pos );
			}
			else {
				OnPointerHold( pos );
			}
		}
		
		// If automatic acceleration and break is not pressed
		if( Configuration.Instance.getInputMode().accelerateMode == eInputMode.accelerateAutomatic && TouchBrake == false){
			TouchAccelerate = true;
		}
		
		if( TouchAccelerate == true || TouchBrake == true || TouchTurnRight == true || TouchTurnLeft == true ){
			return true;
		}
		else{
			return false;
		}
	}
	
	void leerEjes(){
		// Keyboard or joystick axes add to the touch flags, with dead zones of 0.1 on the vertical
		// axis and 0.05 on the horizontal axis.
		float horizontal = Input.GetAxis ("Horizontal");
		float vertical = Input.GetAxis ("Vertical");
		
		if (vertical > 0.1f) {
		  TouchAccelerate = true;
		} else if (vertical < -0.1f) {
		  TouchBrake = true;
		}
		if( horizontal > 0.05f ){
			TouchTurnRight = true;
		}else if( horizontal < -0.05f ){
			TouchTurnLeft = true;
		}
		
		actualizarEjes();
	}
	
	bool leerAcelerometro(){
		if( Configuration.Instance.getInputMode().turnMode == eInputMode.turnAccelerometer ){
			Vector3 moveForce = Vector3.zero;
			
			// Tilt under 0.1 counts as level, and larger tilt is tripled and capped at ±1, so 0.2
			// gives 0.6 and 0.5 gives 1.
			if( Mathf.Abs( Input.acceleration.x ) > 0.1f ){
				moveForce.x = Input.acceleration.x * 3;
			}
			else{
				moveForce.x = 0;
			}
			if(Mathf.Abs(moveForce.x) > 1){
				moveForce.x = moveForce.x/Mathf.Abs(moveForce.x);
			}
			ejeX = moveForce.x;
			return true;
		}
		return false;
	}
	
	void actualizarEjes(){
		// Accelerate outranks brake when both are set, and right outranks left; each axis ends up
		// as -1, 0 or 1.
		if( TouchAccelerate == true ){
			ejeY = 1;
		}
		else if( TouchBrake == true){
			ejeY = -1;
		}
		else{
			ejeY = 0;
		}
		
		// In tilt mode ejeX is left for leerAcelerometro to set, so the turn flags have no effect.
		if( Configuration.Instance.getInputMode().turnMode != eInputMode.turnAccelerometer){
			if( TouchTurnRight == true ){
			    ejeX = 1;
			}
			else if( TouchTurnLeft == true ){
				ejeX = -1;
			}
			else{
				ejeX = 0;
			}
		}
	}

	void Update () {
		TouchAccelerate = false;
        TouchTurnLeft = false;
		TouchTurnRight = false;
		TouchBrake = false;
		TouchHorn = false;
		
		if( _game.getGameState() == eGameState.play){
			leerTouch();
			leerEjes();
			leerAcelerometro();
		}else{
			// Outside the play state the car gets zero axes, so it coasts rather than holding the
			// last input.
			ejeX = 0;
			ejeY = 0;
		}
		
		// The horn is only ever set true here, on frames where it was tapped.
		car = _game.getPlayerCar( ).GetComponent<CarController>();
		if(car != null && car.getInputer() != null){
	   		car.getInputer().SetAxis(ejeY, ejeX);
	   		
	   		if( TouchHorn == true){
	   			car.getInputer().SetHorn(true);
	   		}
       }
	}
}
