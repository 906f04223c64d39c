/*
 * Spawns traffic ahead of the player. The spawner is a trigger: when the player car enters it, a
 * batch of pooled cars is placed on random lanes over the next stretch of road. The spawner then
 * jumps ahead by LargoRoad + 150. Race and other modes use separate option sets, and debug mode
 * turns spawning off.
 */
using UnityEngine;

public class IACarSpawner : MonoBehaviour {
	[System.Serializable]
	public class IACarSpawnerOptions {
		public int CantidadAutos;
		public int LargoRoad;
	}


	[SerializeField]
	private LayerMask m_mask;

	public IACarSpawnerOptions RaceModeOptions;
	public IACarSpawnerOptions TimeModeOptions;
	private IACarSpawnerOptions _modeOptions;

	private float _anchoCarril;
	private float _desplazamientoCarril;

	private bool _modoDebug;

	private Game _game;
	private eGameMode _gameMode;

	void Awake(){

	}

	// Use this for initialization
	void Start () {
		_game = GameObject.Find("Game").GetComponent<Game>();

		_gameMode = Configuration.Instance.getGameMode ();
		if (_gameMode == eGameMode.Race) {
			_modeOptions = RaceModeOptions;
		} else {
			_modeOptions = TimeModeOptions;
		}			

		_modoDebug = _game.GetModoDebug ();

		_anchoCarril = _game.AnchoRoad / _game.CantidadCarriles;
		_desplazamientoCarril = _game.AnchoRoad / _game.CantidadCarriles / 2f;
	}
	
	// Update is called once per frame
	void Update () {		
	}

	///<summary>
	/// detecta si colisiona el jugador para generar autos IA mas adelante en el
	/// camino.
	///</summary>
	void OnTriggerEnter (Collider other) {		
		if (!_modoDebug && other.gameObject.tag == "PlayerCar") {			
			SpawnIACars ();
			transform.position += new Vector3 (0, 0, _modeOptions.LargoRoad + 150);
		}
	}

	void SpawnIACars(){				
		if (_game == null) {
			_game = GameObject.Find("Game").GetComponent<Game>();
		}

		int carril; 
		GameObject iacarro = null;
		float cant;
		if (_gameMode == eGameMode.Race) {			
			cant = _modeOptions.CantidadAutos;
		} else {			
			// Outside Race mode the batch grows with distance: 10 cars at z = 5000 become floor(10
			// + 1) = 11.
			cant = Mathf.Floor(_modeOptions.CantidadAutos + (transform.position.z * 0.0002f));
		}
			
		float desplazamiento;
		Vector3 posicion;
		for (int i = 0; i < cant; i++) {	
			carril = Random.Range (0, _game.CantidadCarriles) + 1;
			desplazamiento = _desplazamientoCarril + (_anchoCarril * (carril - 1));
			// Cars are spaced evenly from 120 units ahead of the spawner: LargoRoad 600 with 6
			// cars puts them 0, 100, …, 500 further on.
			float offset = (_modeOptions.LargoRoad / cant) * i;
			posicion = new Vector3 (desplazamiento, 0.2f, 120 + transform.position.z + offset);

			iacarro = _game.getIACar();
			if (iacarro != null) {
				float size = ((BoxCollider)iacarro.GetComponent<Collider> ()).size.z + 100;
				Vector3 pos1 = new Vector3 (posicion.x, 0.5f, posicion.z - (size* 0.5f));					
				// The clearance ray spans the car length plus 100, centred on the spot. Any hit
				// skips this slot, and the car stays inactive in the pool.
				RaycastHit[] h = Physics.RaycastAll (pos1, Vector3.forward, size, m_mask.value);
				if ( h != null && h.Length == 0) {
					iacarro.transform.position = posicion;

					IACarController iaController = iacarro.GetComponent<IACarController>();
					// The lane sets the target x, and the speed depends on the lane.
					iaController.setIsActive(true);
					// setNumeroCarril must come before setVelocity, which reads the lane.
					iaController.setNumeroCarril(carril);
					iaController.setVelocity();
					if (i == 1 ||  i == 5) {										
						iaController.setCambioCarrilAutomatico ();
					}
				}
			}				
		}						
	}
}
