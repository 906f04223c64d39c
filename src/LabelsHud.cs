/*
 * Refreshes the in-game HUD in LateUpdate from the Game state, after the frame's updates. Opposite
 * distance, high-speed time and overtakes are cached and rewritten only when the Game value
 * changes; a change also slides in the matching ShowBar or turns the tachometer needle red.
 */
using UnityEngine;

public class LabelsHud : MonoBehaviour {
	[SerializeField] TextMesh LabelSpeed;
	[SerializeField] TextMesh LabelScore;
	[SerializeField] TextMesh LabelOverTakes;
	[SerializeField] TextMesh LabelDistance;
	[SerializeField] TextMesh LabelOppositeDistance;
	[SerializeField] TextMesh LabelHighSpeedTime;
	[SerializeField] LevelBarHealth levelHealth;
	[SerializeField] TextMesh LabelTimer;
	[SerializeField] ShowBar HighSpeedTimeBar;
	[SerializeField] ShowBar OppositeDistanceBar;
	[SerializeField] ShowBar OverTakesBar;
	[SerializeField] SpriteRenderer agujaTacometro;
	[SerializeField] GameObject agujaOil;
	[SerializeField] SpriteRenderer carDamage;
	
	Game _game;
	eGameMode _gameMode;
	float _highSpeedTime;
	float _oppositeDistance;
	int _overTakes;
	
	float oscAlpha = 1.0f;

	void Start () {
		_game = (Game)GameObject.Find("Game").GetComponent("Game");
		
		_gameMode = Configuration.Instance.getGameMode();
		// init records each bar's current position as its shown spot and moves the bar off screen,
		// the high-speed bar to the left and the others to the right.
		HighSpeedTimeBar.init( true);
		OppositeDistanceBar.init( false);
		OverTakesBar.init( false);
		
		if( _gameMode == eGameMode.Race){
			LabelTimer.transform.parent.gameObject.SetActive( false);
		}
		
		_highSpeedTime =0;
		_oppositeDistance =0;
		_overTakes = 0;
	}

	void LateUpdate () {
		LabelScore.text = _game.getScore().ToString("n0");
		if( _gameMode == eGameMode.Race){
			LabelDistance.text = (_game.getRaceDistance()/1000f).ToString("n1");
		}else{
			LabelDistance.text = (_game.getDistance()/1000f).ToString("n1");
		}
		
		if( _oppositeDistance != _game.getOppositeDistance()){
			_oppositeDistance = _game.getOppositeDistance();
			LabelOppositeDistance.text = (_oppositeDistance/1000).ToString("n1");
			showBarOppositeDistance();
		}
		
		// The needle stays red only on frames where the value has just changed.
		if( _highSpeedTime != _game.getLastHighSpeedTime()){
			_highSpeedTime = _game.getLastHighSpeedTime();
			LabelHighSpeedTime.text = _highSpeedTime.ToString("n1");
			agujaTacometro.color = Color.red;
		}
		else{
			agujaTacometro.color = Color.white;
		}
		if( _overTakes != _game.getOverTakes()){
			_overTakes = _game.getOverTakes();
			LabelOverTakes.text = _overTakes.ToString();
			showBarOvertakes();
		}
		
		LabelSpeed.text =_game.getPlayerCar( ).GetComponent<CarController>().speedometer.KPH.ToString("n0");
		
		// set damage color
		carDamage.color = Color.Lerp( Color.red, Color.green, _game.getHealth()/100f);
		
		// oscilation on omages damage
		if(_game.getHealth()/100f <= 0.4f){
		Color c = carDamage.color;
		// At a health of 40 or less, Sin(oscAlpha)*0.5-0.25 is added to the alpha each frame, a
		// range of -0.75 to +0.25, and the phase advances 4 radians per second.
		oscAlpha += Time.deltaTime*4;
		c.a += Mathf.Sin(oscAlpha)*0.5f - 0.25f;
		carDamage.color = c;
		}
		
		agujaOil.transform.rotation = Quaternion.Euler( new Vector3(0,0, 36.65f + _game.getTimer()*1.5f));
	}
	
	public void showBarHighSpeedTime(){
		HighSpeedTimeBar.show();
	}
	public void showBarOvertakes(){
		OverTakesBar.show();
	}
	public void showBarOppositeDistance(){
		OppositeDistanceBar.show();
	}
}
