/*
 * Loads the scene named 1_Loading as soon as this object starts.
 */
using UnityEngine;

public class PreLoading : MonoBehaviour {
	
	void Start () {
		Application.LoadLevel("1_Loading");
	}
	
}
