using UnityEngine;

public class LeaderBoard : MonoBehaviour {
	
	/// <summary>
	/// Persists across scene loads so Game can find it by name when saving.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		
		Initialize();
	}
	
	private void Initialize() {
		
	}

	public void reportScore(float pScore) {
		
	}
	
	public void reportMaxHighSpeedTime(float pScore) {

    }

	public void reportDistance(float pScore) {

    }
	
	public void reportOppositeDistance(float pScore) {

    }

	public void showLeaderBoard() {

	}
}
