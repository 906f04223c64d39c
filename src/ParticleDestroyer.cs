using UnityEngine;

public class ParticleDestroyer : MonoBehaviour {

	private float timeOut = 1.5f;

	// Use this for initialization
	void Start () {
		// Removes the object 1.5 seconds after it starts, whether or not its particles have
		// finished.
		Invoke ("DestroyNow", timeOut);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void DestroyNow(){
		Destroy (gameObject);
	}
}
