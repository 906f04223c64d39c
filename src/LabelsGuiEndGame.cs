using UnityEngine;

/// <summary>
/// Builds the end-of-run summary; each money line is amount times rate times the money coefficient.
/// </summary>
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
		Game _game = GameObject.Find("Game").GetComponent<Game>();
		_gameMode = Configuration.Instance.getGameMode();
		
		if( _gameMode == eGameMode.Race){
			InfoLabelCheckpoints.text = string.Empty;
			// A Race win pays ScoreWinRace times car type index plus one, so the first car type
			// pays once, the next twice.
			if( _game.getPlayerWinRace() == true){
				MoneyLabelCheckpoints.text = ( _game.ScoreWinRace *( (int)Configuration.Instance.getPlayerCarType() + 1 )* _game.getCoeficienteMoney()).ToString("n0");
			}else{
				MoneyLabelCheckpoints.text = "0";
			}
		}else{
			MoneyLabelCheckpoints.text = ( _game.getCheckPointCount() * _game.ScoreCheckpoint*_game.getCoeficienteMoney()).ToString("n0");
			InfoLabelCheckpoints.text = ( _game.getCheckPointCount()).ToString("n0");
		}
		
		//Calcular el Score
		LabelScore.text = "Score "+_game.getScore().ToString("n0");
		LabelMoney.text = "Total "+(_game.getScore()*_game.getCoeficienteMoney()).ToString("n0");
		
		// Posts the raw score, not the money total.
		CGAdsSocial.Instance.PostLeaderBoard("LEADERBOARD_ID_PLACEHOLDER",System.Convert.ToInt64(_game.getScore()));
			
		// Distances are divided by 1000 for km display, but money uses the raw distance.
		InfoLabelDistance.text = (_game.getDistance()/1000f).ToString("n1")+" Km";
		InfoLabelOppositeDistance.text = (_game.getOppositeDistance()/1000f).ToString("n1")+" Km";
		InfoLabelHighSpeedTime.text = _game.getTotalHighSpeedTime().ToString("n1")+"s";
		InfoLabelOverTakes.text = _game.getOverTakes().ToString("n0");
		MoneyLabelDistance.text = ( _game.getDistance() * _game.ScoreDistance*_game.getCoeficienteMoney()).ToString("n0");
		MoneyLabelOppositeDistance.text = ( _game.getOppositeDistance() * _game.ScoreOppositeDistance*_game.getCoeficienteMoney()).ToString("n0");
		MoneyLabelHighSpeedTime.text = ( _game.getTotalHighSpeedTime() * _game.ScoreHighSpeedTime*_game.getCoeficienteMoney()).ToString("n0");
		MoneyLabelOverTakes.text = ( _game.getOverTakes() * _game.ScoreOverTake*_game.getCoeficienteMoney()).ToString("n0");
	}
	
	void Update () {}
}
