using UnityEngine;

public class SpotLightLookAt : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Looks the car up by tag every frame, so it follows whichever car currently holds the
		// PlayerCar tag.
		transform.LookAt( GameObject.FindWithTag("PlayerCar").transform );
	}
}
