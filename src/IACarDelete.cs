using UnityEngine;

[RequireComponent (typeof(Collider))]
public class IACarDelete : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Keeps the trigger unrotated whatever its parent does.
		transform.rotation = Quaternion.Euler (0, 0, 0);
	}

	void OnTriggerEnter (Collider other) {
		// Only active cars are recycled, so a parked car entering the trigger is ignored.
		if (other.gameObject.tag == "IACar" && other.gameObject.GetComponent<IACarController> ().getIsActive()) {
			other.gameObject.GetComponent<IACarController> ().setIsActive (false);		
		}
	}
}
