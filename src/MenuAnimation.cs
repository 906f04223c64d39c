/*
 * Plays the menu's looping traffic scene. Three cars made from the first three traffic prefabs
 * start at spawn points 0 to 2 with random speeds and drive along their own forward axis after
 * staggered delays. This trigger catches cars at the end of the run and sends each back to a spawn
 * point. Traffic cars are replaced there by a fresh instance of the next prefab, so the scene
 * cycles through the list. It needs at least three prefabs and six spawn points.
 */
using UnityEngine;

public class MenuAnimation : MonoBehaviour {

	private GameObject[] listIA;
	private int countIA;

	private GameObject _autoMedio;
	private GameObject _autoIzq;
	private GameObject _autoDer;

	private float _vel1;
	private float _vel2;
	private float _vel3;

	[SerializeField]
	private GameObject[] initialPos;

	/// <summary>
	/// It is advanced before use, so the first replacement uses index 4, wrapping to 0 once it
	/// reaches the list length.
	/// </summary>
	private int nextIA = 3;
	/// <summary>
	/// It is advanced before use, so the first car to arrive goes to point 3 and later ones cycle 0
	/// to 5.
	/// </summary>
	private int controlInitial = 2;

	private float delay3;

	/// <summary>
	/// Start delays in seconds: the middle car after 2, the left after 1 and the right at once,
	/// since delay3 stays 0.
	/// </summary>
	private float delay1 = 2;
	private float delay2 = 1;

	private float timerDelay1;
	private float timerDelay2;
	private float timerDelay3;

	// Use this for initialization
	void Start () {
		PrefabsList pl = GameObject.FindGameObjectWithTag ("PrefabsList").GetComponent<PrefabsList> ();
		listIA = pl.getIACarsList();
		countIA = listIA.Length;

		_autoMedio = GameObject.Instantiate (listIA [0]);
		_autoIzq = GameObject.Instantiate (listIA [1]);
		_autoDer = GameObject.Instantiate (listIA [2]);

		_autoMedio.transform.position = initialPos [0].transform.position;
		_autoMedio.transform.rotation = Quaternion.Euler(initialPos [0].transform.localRotation.eulerAngles);

		_autoIzq.transform.position = initialPos [1].transform.position;
		_autoIzq.transform.rotation = Quaternion.Euler(initialPos [1].transform.localRotation.eulerAngles);

		_autoDer.transform.position = initialPos [2].transform.position;
		_autoDer.transform.rotation = Quaternion.Euler(initialPos [2].transform.localRotation.eulerAngles);

		// changePlayerColor is applied only to prefabs that carry a CarController.
		if (_autoMedio.GetComponent<CarController> ()) {
			_autoMedio.GetComponent<CarController> ().changePlayerColor ();
		}

		if (_autoIzq.GetComponent<CarController> ()) {
			_autoIzq.GetComponent<CarController> ().changePlayerColor ();
		}

		if (_autoDer.GetComponent<CarController> ()) {
			_autoDer.GetComponent<CarController> ().changePlayerColor ();
		}



		// Speeds in units per second, with a higher top for each car in turn.
		_vel1 = Random.Range (30f, 55f);
		_vel2 = Random.Range (30f, 65f);
		_vel3 = Random.Range (30f, 85f);
		
	}
	
	// Update is called once per frame
	void Update () {
		if (_autoMedio != null) {
			if (timerDelay1 >= delay1) {
				_autoMedio.transform.position += _autoMedio.transform.forward * Time.deltaTime * _vel1;
			} else {
				timerDelay1 += Time.deltaTime;
			}
		}

		if (_autoIzq != null) {
			if (timerDelay2 >= delay2) {
				_autoIzq.transform.position += _autoIzq.transform.forward * Time.deltaTime * _vel2;
			} else {
				timerDelay2 += Time.deltaTime;
			}
		}

		if (_autoDer != null) {
			if (timerDelay3 >= delay3) {
				_autoDer.transform.position += _autoDer.transform.forward * Time.deltaTime * _vel3;
			} else {
				timerDelay3 += Time.deltaTime;
			}
		}

	}



	void OnTriggerEnter(Collider other) {
		
		// Any collider that enters advances the spawn point, not only cars.
		controlInitial++;
		if (controlInitial >= 6) {
			controlInitial = 0;
		}

		if (other.gameObject.tag == "PlayerCar") {
			other.gameObject.GetComponent<CarController>().changePlayerColor ();
			other.gameObject.transform.position = initialPos[controlInitial].transform.position;
			other.gameObject.transform.rotation = Quaternion.Euler (initialPos[controlInitial].transform.localRotation.eulerAngles);
		}

		if (other.gameObject.tag == "IACar") {

			other.gameObject.transform.position = initialPos[controlInitial].transform.position;
			other.gameObject.transform.rotation = Quaternion.Euler (initialPos[controlInitial].transform.localRotation.eulerAngles);

			nextIA++;
			if (nextIA >= countIA) {
				nextIA = 0;
			}

			// The slot field must point at the new instance so that Update keeps moving it after
			// the old car is destroyed.
			if (other.gameObject == _autoDer) {
				_autoDer = GameObject.Instantiate (listIA [nextIA], other.gameObject.transform.position, other.gameObject.transform.rotation) as GameObject;
			} else if (other.gameObject == _autoIzq) {
				_autoIzq = GameObject.Instantiate (listIA [nextIA], other.gameObject.transform.position, other.gameObject.transform.rotation) as GameObject;
			} else if (other.gameObject == _autoMedio) {
				_autoMedio = GameObject.Instantiate (listIA [nextIA], other.gameObject.transform.position, other.gameObject.transform.rotation) as GameObject;
			}

			Destroy (other.gameObject);
		}
	}
}
