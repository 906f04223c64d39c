/*
 * Drives one pooled traffic car along the road. The car keeps a lane number whose centre is its
 * target x, eases toward a per-lane target speed and is moved in FixedUpdate, while Update handles
 * braking, lane changes, overtake counting, the horn and the lights. A car stays idle until
 * setIsActive(true). setIsActive(false) parks it at the origin, and init then resets its flags and
 * cancels the automatic lane change. After setCollision the car stops moving itself and gets a
 * Rigidbody of mass 40, which init later destroys.
 */
using UnityEngine;
using System;

public class IACarController : MonoBehaviour {

	[System.Serializable]
	public class IACarLight {
		public GameObject TurnLeft;
		public GameObject TurnRight;
		public GameObject BrakeLeft;
		public GameObject BrakeRight;
	}



	[SerializeField]
	private LayerMask m_mask;

	public IACarLight _lights;

	/// <summary>
	/// Yaw in degrees: 0 for cars heading to +z, and 180 once setForward(false) turns the car
	/// round.
	/// </summary>
	private float _angulo;

	private bool _forward;	

	private bool _colision;

	private bool _playerCarCollision;

	[SerializeField]
	private bool _isActive;

	private bool _blinkTurnLigths;
	private bool _ligthsTurnEnabled;
	private bool _ligthsBrakeEnabled;
	private bool _ligthsEmergencyEnabled;
	private float _ligthsTimer;
	private float _hornTimer;

	/// <summary>
	/// Half a lane width. With AnchoRoad 16 and 4 lanes it is 2, and lane n has its centre at 4n -
	/// 2, so lane 3 sits at x = 10.
	/// </summary>
	private float _desplazamientoCarril;

	private float velocity;
	private float _targetVelocity;

	private float _targetPosX;

	private int _numeroCarril;

	/// <summary>
	/// Whether the car was ahead of the player in z on the previous frame.
	/// </summary>
	private bool _delanteJugador;

	private bool _nightMode;
	private bool cambioCarrilAutomatico;

	private Game _game;

	private eGameMode _gameMode;

	void Start () {
		if (!GameObject.Find ("Game")) {
			this.enabled = false;
		} else {
			// _game is assigned only in init, which is reached through setIsActive(false), so that
			// call has to come before Start for this line to work.
			_desplazamientoCarril = (_game.AnchoRoad / _game.CantidadCarriles) * 0.5f;
		}

		_gameMode = Configuration.Instance.getGameMode ();
		_nightMode = Configuration.Instance.getNightMode ();
	}

	private void init(){
		_game = GameObject.Find("Game").GetComponent<Game>();

		// While the car is active it is moved by its transform, and it only gets a Rigidbody
		// through setCollision.
		Destroy (gameObject.GetComponent<Rigidbody> ());

		_colision = false;
		_playerCarCollision = false;
		_angulo = 0;
		_isActive = false;
		velocity = 0;
		_numeroCarril = 0;
		_targetVelocity = 0;
		_forward = false;
		cambioCarrilAutomatico = false;

		_blinkTurnLigths = false;
		_ligthsTurnEnabled = false;
        _ligthsBrakeEnabled = false;
        _ligthsEmergencyEnabled = false;
		_ligthsTimer = 0;

		// Stops the self-rescheduling lane change, so a recycled car does not keep switching
		// lanes.
		CancelInvoke ("cambiarCarrilAutomatico");
	}
	
	void FixedUpdate () {
		// Once the car has collided it no longer moves itself, and the Rigidbody added in
		// setCollision takes over.
		if (!_colision && _isActive) {
			moveCar (Time.fixedDeltaTime);
		}
	}

	void Update () {
        updateEngineSound();

		if (_isActive) {
			if (!_colision) {
				float disX = Mathf.Abs (gameObject.transform.position.x - _targetPosX);
				// More than 0.01 from the lane centre the turn light blinks. Within half a lane of
				// the centre the new lane's speed applies, so with 4-wide lanes a car going from x
				// = 2 to x = 6 switches speed after passing x = 4.
				if (disX > 0.01f) {
					_ligthsTurnEnabled = true;
					if (disX < _desplazamientoCarril) {
						setVelocity ();
					}
				}

				if (detectForwardCars ()) {
					reduceVelocity (Time.deltaTime);
					_ligthsBrakeEnabled = true;
				} else {
					// Each frame closes a dt share of the gap to the target: with target 50, speed
					// 0 and dt 0.02 the speed becomes 1.
					velocity += (_targetVelocity - velocity) * Time.deltaTime;
				}

				if (detectSideCars ()) {
					// When the side is blocked, cambiarCarril flips the lane back to its pair
					// partner, which abandons the change.
					cambiarCarril ();
				}

				// An overtake is counted when the player, above the overtake speed, passes a car
				// that goes its way.
				float playerZ = _game.getPlayerCar().transform.position.z;
				// The count fires on the one frame the car goes from ahead of the player to
				// behind, so this check must run before _delanteJugador is updated below. Cars
				// turned round never count.
				if (_forward && _delanteJugador && gameObject.transform.position.z < playerZ
					&& _game.getPlayerCar().GetComponent<CarController>().speedometer.KPH > _game.getMinVelocityOverTake()) {
					_game.addOvertake();
				}
				_delanteJugador = gameObject.transform.position.z > playerZ;
			} else {
				_ligthsBrakeEnabled = true;
                _ligthsEmergencyEnabled = true;

				// setCollision starts this timer at 0.5, so the first horn sounds about half a
				// second after the crash and then roughly once a second.
				_hornTimer += Time.deltaTime;
				if (_hornTimer > 1) {
					if (GetComponent<AudioSource> ().enabled) {
						GetComponent<AudioSource> ().PlayOneShot (_game.IACarHornSound);
					}
					_hornTimer = 0;
				}
			}
			if(_ligthsEmergencyEnabled || _ligthsTurnEnabled){
				blinkTurnLigths ();
			}

			// pLeft is true when the lane target has a lower x than the car.
			ColorTurnLights (_ligthsTurnEnabled, _ligthsEmergencyEnabled, gameObject.transform.position.x > _targetPosX);
			ColorBrakeLights (_ligthsBrakeEnabled);

			// The light flags are rebuilt every frame, so a light stays on only while its
			// condition holds.
			_ligthsTurnEnabled = false;
			_ligthsBrakeEnabled = false;
			_ligthsEmergencyEnabled = false;
		}
	}

    public void updateEngineSound(){
        // The engine sound plays only while the car is active and within the audio source's
        // maxDistance of the player along z.
        if (Mathf.Abs(transform.position.z - _game.getPlayerCar().transform.position.z) < GetComponent<AudioSource>().maxDistance){
            GetComponent<AudioSource>().enabled = _isActive ;
        }else{
            GetComponent<AudioSource>().enabled = false;
        }
    }

	private void moveCar(float deltaTime){
		Vector3 newPos = gameObject.transform.position;
		// The height is pinned at 0.1 and z advances by velocity. Then x slides toward the lane
		// centre at 1.5 units per second, whatever the speed.
		newPos.y = 0.1f;
		newPos.z += velocity * deltaTime;
		transform.position = newPos;

		newPos.x = _targetPosX;
		transform.position = Vector3.MoveTowards (gameObject.transform.position, newPos, 1.5f * deltaTime);

		gameObject.transform.rotation = Quaternion.AngleAxis (_angulo, Vector3.up);
	}

	/// <summary>
	/// Returns true when another traffic car ahead in its own direction, or the player car, is
	/// over its tail or within 30 (forward) or 60 (oncoming) units.
	/// </summary>
	private bool detectForwardCars(){
		BoxCollider box = gameObject.GetComponent<Collider> () as BoxCollider;
		Vector3 dir = new Vector3 ();
		Vector3 pos = gameObject.transform.position;
		bool value = false;

		// The ray origin is the car's rear along its travel direction: half a box length behind in
		// z for forward cars, half ahead for cars turned round.
		if (_forward) {
			//origen del rayo
			pos.z -= box.size.z * 0.5f;
		} else {
			pos.z += box.size.z * 0.5f;
		}

		// First pass casts down from above the rear end to catch cars already overlapping it.
		dir = Vector3.down;
		// The downward ray runs 4 units from y = 4, down to the ground.
		float dis = 4;
		pos.y = 4;

		RaycastHit[] h = Physics.RaycastAll (pos, dir,dis, m_mask);
		foreach (RaycastHit hit in h) {
			if (hit.collider.gameObject != gameObject) {						
				if (hit.collider.gameObject.tag == "IACar" ) {						
					if ( (hit.collider.gameObject.transform.position.z > transform.position.z && _forward) || 
						(hit.collider.gameObject.transform.position.z < transform.position.z && !_forward) ) {
						value = true;
					}
				}
				if (hit.collider.gameObject.tag == "PlayerCar") {
					value = true;
				}
			}
		}

		if (_forward) {
			dir = Vector3.forward;
			dis = 30;
		} else {
			dir = Vector3.back;
			dis = 60;
		}

		pos.y = 0.5f;
		// The ray is measured from the rear and spans the car's own length plus the look-ahead.
		// Other traffic counts only when its centre lies further along the travel direction, while
		// the player car counts wherever it is hit.
		h = Physics.RaycastAll (pos, dir, box.size.z + dis, m_mask);
		foreach (RaycastHit hit in h) {
			if (hit.collider.gameObject != gameObject) {				
				if (hit.collider.gameObject.tag == "IACar") {						
					if ( (hit.collider.gameObject.transform.position.z > transform.position.z && _forward) || 
						(hit.collider.gameObject.transform.position.z < transform.position.z && !_forward) ) {
						value = true;
					}
				}
				if (hit.collider.gameObject.tag == "PlayerCar") {
					value = true;
				}
			}
		}

		return value;
	}

	/// <summary>
	/// Returns true when the path to the lane centre is blocked. More than 0.1 off the centre, it
	/// casts sideways across the remaining gap from 0.6 of the car's length behind its middle. If
	/// that ray is clear, it casts forward from the lane centre for 1.5 car lengths. Any hit other
	/// than the car itself counts, and a car already centred returns false.
	/// </summary>
	private bool detectSideCars(){
		BoxCollider box = gameObject.GetComponent<Collider> () as BoxCollider;
		Vector3 dir = new Vector3 ();
		Vector3 pos = gameObject.transform.position;
		bool value = false;

		float carril = (_game.AnchoRoad / _game.CantidadCarriles) * _numeroCarril - _desplazamientoCarril;
		if (Mathf.Abs (pos.x - carril) > 0.1f) {
			Vector3 origen = new Vector3 (pos.x, 0.5f, pos.z - (box.size.z * 0.6f));
			if (pos.x < carril)
				dir = Vector3.right;
			else
				dir = Vector3.left;

			RaycastHit[] h = Physics.RaycastAll (origen, dir, Mathf.Abs (pos.x - carril), m_mask);
			if (h.Length > 0) {
				foreach (RaycastHit hit in h) {
					if (hit.collider.gameObject != gameObject) {
						value = true;
					}
				}
			}else{
				//hay espacio para cambiar de carril, pero hay un auto muy cerca, no cambio de carril
				origen.x = carril;
				h = Physics.RaycastAll (origen, Vector3.forward, box.size.z * 1.5f, m_mask);
				if (h.Length > 0) {
					foreach (RaycastHit hit in h) {
						if (hit.collider.gameObject != gameObject) {
							value = true;
						}
					}
				}
			}
		}

		return value;
	}

	private void reduceVelocity(float dt){
		// Each frame keeps a 1 - 2dt share of the speed, which is 96% at dt 0.02.
		velocity = velocity * (1 - (dt * 2));
	}

	/// <summary>
	/// Sets the lane's cruise speed, half of 80, 100, 120 or 90 for lanes 1 to 4, so lane 2 gets
	/// 50; any other lane gives 0. In TwoWay mode setForward(false) flips and halves the speed for
	/// lanes 1 and 2, so lane 2 ends at -25.
	/// </summary>
	public void setVelocity(){
		float vel = 0;
		switch (_numeroCarril) {
		case 1:
			vel = 80;
			break;
		case 2:
			vel = 100;
			break;
		case 3:
			vel = 120;
			break;
		case 4:
			vel = 90;
			break;
		}
		vel = vel/2;
		_targetVelocity = vel;
		if (_gameMode == eGameMode.TwoWay && _numeroCarril < 3) {
			setForward (false);
		} else {
			setForward (true);
		}
	}

	/// <summary>
	/// Works like setVelocity, but the lane speed is quartered, so lane 3 gets 30 instead of 60.
	/// </summary>
	public void setVelocitySpawInicial(){
		float velocidadNumeroCarril = 0;
		switch (_numeroCarril) {
		case 1:
			velocidadNumeroCarril = 80;
			break;
		case 2:
			velocidadNumeroCarril = 100;
			break;
		case 3:
			velocidadNumeroCarril = 120;
			break;
		case 4:
			velocidadNumeroCarril = 90;
			break;
		}
		velocidadNumeroCarril = velocidadNumeroCarril * 0.5f;
		velocidadNumeroCarril = velocidadNumeroCarril/2;
		_targetVelocity = velocidadNumeroCarril;
		if (_gameMode == eGameMode.TwoWay && _numeroCarril < 3) {
			setForward (false);
		} else {
			setForward (true);
		}
	}

	public void setCambioCarrilAutomatico(){
		cambioCarrilAutomatico = true;

		cambiarCarrilAutomatico ();
	}

	/// <summary>
	/// It schedules itself again in 7 seconds before changing lane, so the car switches lane every
	/// 7 seconds until init clears the flag.
	/// </summary>
	private void cambiarCarrilAutomatico(){
		if (cambioCarrilAutomatico) {
			Invoke ("cambiarCarrilAutomatico", 7);
			cambiarCarril ();
		}
	}

	/// <summary>
	/// Cancelling first means repeated calls within 0.5 seconds give a single lane change.
	/// </summary>
	public void darLugar(){
		CancelInvoke ("cambiarCarril");
		Invoke ("cambiarCarril", 0.5f);
	}
	/// <summary>
	/// Lanes pair up 1 with 2 and 3 with 4, so each change moves to the partner lane and the next
	/// change moves back. Lane 0, as left by init, stays put.
	/// </summary>
	private void cambiarCarril(){
		switch (_numeroCarril) {
		case 1:
			_numeroCarril += 1;
			break;
		case 2:
			_numeroCarril -= 1;
			break;
		case 3:
			_numeroCarril += 1;
			break;
		case 4:
			_numeroCarril -= 1;
			break;
		}

        _targetPosX = (_game.AnchoRoad / _game.CantidadCarriles) * _numeroCarril - _desplazamientoCarril;
	}


	private void blinkTurnLigths(){	
		_ligthsTimer += Time.deltaTime;
		// The blink state toggles each time more than half a second has built up.
		if(_ligthsTimer > 0.5f){
			_ligthsTimer = 0.0f;
			_blinkTurnLigths = !_blinkTurnLigths;
		}	
	}

	private void ColorTurnLights (bool pTurn, bool pEmergency, bool pLeft){
		// Hazard blinking lights both sides and overrides a turn signal.
		if (pEmergency) {
			_lights.TurnLeft.SetActive (_blinkTurnLigths);
			_lights.TurnRight.SetActive (_blinkTurnLigths);
		} else if (pTurn) {
			_lights.TurnLeft.SetActive ( _blinkTurnLigths && pLeft);
			_lights.TurnRight.SetActive ( _blinkTurnLigths && !pLeft );
		}else{
			_lights.TurnLeft.SetActive (false);
			_lights.TurnRight.SetActive (false);
		}
	}

	private void ColorBrakeLights (bool pEnabled){
		// In night mode the brake lights stay lit.
		_lights.BrakeLeft.SetActive (pEnabled || _nightMode);
		_lights.BrakeRight.SetActive (pEnabled || _nightMode);
	}



	public void setCollision(){
		// Only the first call has an effect, and the Rigidbody is added only if none exists.
		if (!_colision) {
			_colision = true;
			if (gameObject.GetComponent<Rigidbody> () == null) {
				gameObject.AddComponent<Rigidbody> ();
				gameObject.GetComponent<Rigidbody> ().mass = 40;
			}
			_blinkTurnLigths = false;
			_hornTimer = 0.5f;
			_ligthsTimer = 0.0f;
		}		
	}
	public bool getCollision(){
		return _colision;
	}
	public void setPlayerCarCollision(){
		_playerCarCollision = true;
	}
	public bool getPlayerCarCollision(){
		return _playerCarCollision;
	}
	public void setForward(bool pValue){
		_forward = pValue;
		if (!_forward) {
			// Each call negates and halves the current target, so it expects a fresh positive lane
			// speed, which setVelocity provides. Passing true leaves the speed and _angulo
			// untouched.
			_targetVelocity = - _targetVelocity*0.5f;
			_angulo = 180;
		}
	}
	public bool getForward(){
		return _forward;
	}
	public bool getIsActive(){
		return _isActive;
	}
	public void setIsActive(bool pValue){
		_isActive = pValue;
		if (!pValue) {
			// Deactivation parks the car at the origin and resets it through init, while
			// activation only sets the flag.
			gameObject.transform.position = new Vector3 (0, 0, 0);
			init ();
		}
	}

	public float getVelocity(){
		return velocity;
	}
	public void setTargetVelocity(float pVelocity){
		_targetVelocity = pVelocity;
	}
	public float getTargetVelocity(){
		return _targetVelocity;
	}
	public void setNumeroCarril(int pCarril){
		_numeroCarril = pCarril;
		// This needs _game from init. Lane 3 with AnchoRoad 16 and 4 lanes gives 4 × 3 - 2 = 10.
		_targetPosX = (_game.AnchoRoad / _game.CantidadCarriles) * _numeroCarril - _desplazamientoCarril;
	}
}
