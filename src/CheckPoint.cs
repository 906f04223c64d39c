using UnityEngine;

/// <summary>
/// Sits on the "CheckPoint" object. When the player car enters it, the checkpoint is counted, time
/// is added, and the checkpoint moves on by the same distance Game first placed it at.
/// </summary>
public class CheckPoint : MonoBehaviour {
	const float cDistancia = 6000.0f;

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "PlayerCar") {
			Game game = GameObject.Find("Game").GetComponent<Game>();
			game.addcheckPoint();
			game.addTime();
			transform.position += new Vector3(0, 0, cDistancia);
		}
	}
}
