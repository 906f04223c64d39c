/*
 * Persists across scene loads and forwards each session statistic to the CGAdsSocial leaderboard
 * whose ID is stored in Common.
 */
using UnityEngine;

public class LeaderBoard : MonoBehaviour {
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
		
		Initialize();
	}
	
	private void Initialize() {
		
	}

	public void reportScore(float pScore) {
		// Convert.ToInt64 on a float rounds to the nearest value with ties to even, e.g. 12.5
		// posts 12 and 13.5 posts 14.
		CGAdsSocial.Instance.PostLeaderBoard(Common.IDLeaderBoardScore, System.Convert.ToInt64(pScore));
	}
	
	public void reportMaxHighSpeedTime(float pScore) {
		CGAdsSocial.Instance.PostLeaderBoard(Common.IDLeaderBoardMaxHighSpeedTime, System.Convert.ToInt64(pScore));
    }

	public void reportDistance(float pScore) {
		CGAdsSocial.Instance.PostLeaderBoard(Common.IDLeaderBoardDistance, System.Convert.ToInt64(pScore));
    }
	
	public void reportOppositeDistance(float pScore) {
		CGAdsSocial.Instance.PostLeaderBoard(Common.IDLeaderBoardOppositeDistance, System.Convert.ToInt64(pScore));
    }

	public void showLeaderBoard() {
		CGAdsSocial.Instance.ShowLeaderBoard();
	}
}
