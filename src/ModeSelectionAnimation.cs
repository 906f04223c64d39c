/*
 * Loops three scene-assigned cars through the backdrop. Each starts at spawn points 0 to 2 with a
 * random speed and a staggered start, then drives along its forward axis. On reaching this trigger
 * a car is sent back to the next spawn point. setModeAnimation picks the spawn set: in one-way
 * mode points 3 to 5 are swapped for 6 to 8.
 */
using UnityEngine;

public class ModeSelectionAnimation : MonoBehaviour {

	[SerializeField]
	private GameObject _autoMedio;
	[SerializeField]
	private GameObject _autoIzq;
	[SerializeField]
	private GameObject _autoDer;

	private float _vel1;
	private float _vel2;
	private float _vel3;

	[SerializeField]
	private GameObject[] initialPos;

	/// <summary>
	/// It is advanced before use, so the first arrival goes to point 3, or to 6 in one-way mode.
	/// </summary>
	private int controlInitial = 2;

	private float delay3;

	/// <summary>
	/// Start delays in seconds: the middle car after 2, the left after 1 and the right at once.
	/// </summary>
	private float delay1 = 2;
	private float delay2 = 1;

	private float timerDelay1;
	private float timerDelay2;
	private float timerDelay3;

	private bool modeOneWay = true;

	// Use this for initialization
	void Start () {

		_autoMedio.transform.position = initialPos [0].transform.position;
		_autoMedio.transform.rotation = Quaternion.Euler(initialPos [0].transform.localRotation.eulerAngles);

		_autoIzq.transform.position = initialPos [1].transform.position;
		_autoIzq.transform.rotation = Quaternion.Euler(initialPos [1].transform.localRotation.eulerAngles);

		_autoDer.transform.position = initialPos [2].transform.position;
		_autoDer.transform.rotation = Quaternion.Euler(initialPos [2].transform.localRotation.eulerAngles);

		if (_autoMedio.GetComponent<CarController> ()) {
			_autoMedio.GetComponent<CarController> ().changePlayerColor ();
		}

		if (_autoIzq.GetComponent<CarController> ()) {
			_autoIzq.GetComponent<CarController> ().changePlayerColor ();
		}

		if (_autoDer.GetComponent<CarController> ()) {
			_autoDer.GetComponent<CarController> ().changePlayerColor ();
		}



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

		// A swapped point 6 to 8 counts on from its own 3 to 5.
		if (controlInitial >= 6) {
			controlInitial -= 3;
		}
		controlInitial++;
		if (controlInitial >= 6) {
			controlInitial = 0;
		}

		// In one-way mode, starting from 2, the points run 6, 7, 8, 0, 1, 2, 6; in two-way mode
		// they cycle 0 to 5. So initialPos needs nine entries.
		if (modeOneWay) {
			switch (controlInitial) {
			case 3:
				controlInitial = 6;
				break;
			case 4:
				controlInitial = 7;
				break;
			case 5:
				controlInitial = 8;
				break;
			default:
				break;
			}
		}

		// Only PlayerCar and IACar colliders are moved, but any collider advances the index.
		if (other.gameObject.tag == "PlayerCar") {
			other.gameObject.GetComponent<CarController>().changePlayerColor ();
			other.gameObject.transform.position = initialPos[controlInitial].transform.position;
			other.gameObject.transform.rotation = Quaternion.Euler (initialPos[controlInitial].transform.localRotation.eulerAngles);
		}

		if (other.gameObject.tag == "IACar") {

			other.gameObject.transform.position = initialPos[controlInitial].transform.position;
			other.gameObject.transform.rotation = Quaternion.Euler (initialPos[controlInitial].transform.localRotation.eulerAngles);

		}
	}

	/// <summary>
	/// Takes effect at the next arrival, and the index carries on from its current point.
	/// </summary>
	public void setModeAnimation(bool isOneWay){
		modeOneWay = isOneWay;
	}
}
