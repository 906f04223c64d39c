/*
 * Fills the end-of-game summary once in Start. It shows distance, opposite distance, high-speed
 * time and overtakes with the money each earned, plus either checkpoints or a race-win bonus
 * depending on the mode, and posts the score to a leaderboard.
 */
using UnityEngine;

public class LabelsGuiEndGame : MonoBehaviour {
	[SerializeField] TextMesh LabelMoney;
	[SerializeField] TextMesh LabelScore;
	[SerializeField] TextMesh InfoLabelDistance;
	[SerializeField] TextMesh InfoLabelHighSpeedTime;
	[SerializeField] TextMesh InfoLabelOverTakes;
	[SerializeField] TextMesh InfoLabelOppositeDistance;
	[SerializeField] TextMesh InfoLabelCheckpoints;
	[SerializeField] TextMesh MoneyLabelDistance;
	[SerializeField] TextMesh MoneyLabelHighSpeedTime;
	[SerializeField] TextMesh MoneyLabelOverTakes;
	[SerializeField] TextMesh MoneyLabelOppositeDistance;
	[SerializeField] TextMesh MoneyLabelCheckpoints;
	
	eGameMode _gameMode;

	void Start () {
		Game game = GameObject.Find("Game").GetComponent<Game>();
		_gameMode = Configuration.Instance.getGameMode();
		
		// In Race mode the checkpoint row shows the win bonus, scaled by the car type index plus
		// one; for example, index 2 triples ScoreWinRace before the money coefficient. A lost race
		// earns 0.
		if( _gameMode == eGameMode.Race){
			InfoLabelCheckpoints.text = string.Empty;
			if( game.getPlayerWinRace() == true){
				MoneyLabelCheckpoints.text = ( game.ScoreWinRace *( (int)Configuration.Instance.getPlayerCarType() + 1 )* game.getCoeficienteMoney()).ToString("n0");
			}else{
				MoneyLabelCheckpoints.text = "0";
			}
		}else{
			// Each money figure is the count times its Score rate times getCoeficienteMoney,
			// formatted with "n0", which rounds and adds group separators.
			MoneyLabelCheckpoints.text = ( game.getCheckPointCount() * game.ScoreCheckpoint*game.getCoeficienteMoney()).ToString("n0");
			InfoLabelCheckpoints.text = ( game.getCheckPointCount()).ToString("n0");
		}
		
		//Calcular el Score
		LabelScore.text = "Score "+game.getScore().ToString("n0");
		LabelMoney.text = "Total "+(game.getScore()*game.getCoeficienteMoney()).ToString("n0");
		
		CGAdsSocial.Instance.PostLeaderBoard("LEADERBOARD_ID_PLACEHOLDER",System.Convert.ToInt64(game.getScore()));
			
		// Distances are divided by 1000 and shown with one decimal, so 12345 becomes 12.3 Km.
		InfoLabelDistance.text = (game.getDistance()/1000f).ToString("n1")+" Km";
		InfoLabelOppositeDistance.text = (game.getOppositeDistance()/1000f).ToString("n1")+" Km";
		InfoLabelHighSpeedTime.text = game.getTotalHighSpeedTime().ToString("n1")+"s";
		InfoLabelOverTakes.text = game.getOverTakes().ToString("n0");
		MoneyLabelDistance.text = ( game.getDistance() * game.ScoreDistance*game.getCoeficienteMoney()).ToString("n0");
		MoneyLabelOppositeDistance.text = ( game.getOppositeDistance() * game.ScoreOppositeDistance*game.getCoeficienteMoney()).ToString("n0");
		MoneyLabelHighSpeedTime.text = ( game.getTotalHighSpeedTime() * game.ScoreHighSpeedTime*game.getCoeficienteMoney()).ToString("n0");
		MoneyLabelOverTakes.text = ( game.getOverTakes() * game.ScoreOverTake*game.getCoeficienteMoney()).ToString("n0");
	}
	
	void Update () {}
}
