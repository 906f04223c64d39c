/*
 * Runs one driving session. Start sets the listener volume from Configuration, finds the
 * PrefabsList, builds the AI car pool and then calls init. Start must set both of these first
 * because init uses them to spawn the player car, the first road and, in Race mode, a rival car. A
 * GameState object moves through begin, play and end: in begin, Update drives the countdown; in
 * play, it adds distance, high-speed time and opposite-lane distance into _score and runs the
 * timer. Other components call addOvertake, addcheckPoint, addTime and reduceHealth to change the
 * same score, health and timer fields, and SavePlayerGameInfo turns the final score into coins and
 * leaderboard posts.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	/// <summary>
	/// When set, the timer starts at 0 and counts up, and neither health nor the timer can end the
	/// session.
	/// </summary>
	[SerializeField] bool _modoDebug;  
	[SerializeField] ePlayerCarType PlayerCarType;
	[SerializeField] eGameMode GameMode;
	[SerializeField] float MaxHealth;
	/// <summary>
	/// Each is compared against the speedometer's KPH; MinVelocityOverTake is only handed out
	/// through getMinVelocityOverTake.
	/// </summary>
	[SerializeField] int MinVelocityOverTake;
	[SerializeField] int MinVelocityHighSpeed;
	[SerializeField] int MinVelocityOppositeDistance;

	/// <summary>
	/// Score multipliers: distance values are per distance unit, ScoreHighSpeedTime is per second,
	/// and ScoreWinRace is multiplied by the car type's enum index plus one.
	/// </summary>
	[SerializeField] public int ScoreOverTake;
	[SerializeField] public int ScoreHighSpeedTime;
	[SerializeField] public int ScoreDistance;
	[SerializeField] public int ScoreOppositeDistance;
	[SerializeField] public int ScoreCheckpoint;
	[SerializeField] public int ScoreWinRace;
	[SerializeField] int MaxIACarPool;

	/// <summary>
	/// Starting value of the timer and also the cap that addTime enforces.
	/// </summary>
	[SerializeField] float InitialTime;	
	[SerializeField] float CheckpointTime;
	[SerializeField] float RaceDistance;

	[SerializeField] float CoeficienteMoneyDay;
	[SerializeField] float CoeficienteMoneyNight;

	/// <summary>
	/// Lane centres are derived as AnchoRoad / CantidadCarriles * lane + half a lane, e.g. width 12
	/// with 4 lanes gives 3 per lane, so lane 2 is centred at 7.5.
	/// </summary>
	public float AnchoRoad;
	public int CantidadCarriles;

	[SerializeField] private AudioClip _hornSound;
	[SerializeField] private AudioClip[] _crashSounds;
	[SerializeField] private AudioClip _skidSound;
	[SerializeField] private AudioClip _backfireSound;
	[SerializeField] public AudioClip IACarHornSound;

	float _score = 0;
	float _healt;
	bool _playerWinRace;
	
	
	int _cantOverTakes;
	float _totalHighSpeedTime = 0;
	float _maxHighSpeedTime = 0;
	/// <summary>
	/// Length of the current or most recent run above MinVelocityHighSpeed; the flag below defers
	/// its reset to the next fast frame, so a finished run stays readable while the car is slow.
	/// </summary>
	float _lastHighSpeedTime = 0;
	bool _clearLastHighSpeedTime;
	float _distance;
	float _oppositeDistance;
	/// <summary>
	/// Player x positions below this bound count as driving in the opposite lanes; init sets it to
	/// 40% of AnchoRoad.
	/// </summary>
	float _maxPosOppositeDistance;

	GameState gameState;
	private int _countDownCount = 0;
	private float _countDownTime = 0;
	private int _roadCount;
	private int _maxRoadCount;
	eRoadType _roadType;

	IACarsPool _iaCarsPool;
	GameObject _playerCar;
	float _timer = 0;
	int _checkPointCount = 0;

	PrefabsList _PrefabsList;

	void Start () {
		gameState = new GameState();
		setMusic(true);
		if ( Configuration.Instance.getSound() ) {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}
		
		// If no object carries the PrefabsList tag, GetComponent is called on null and Start
		// throws before init runs.
		_PrefabsList = (PrefabsList) GameObject.FindWithTag("PrefabsList").GetComponent("PrefabsList");

		_iaCarsPool = new IACarsPool(MaxIACarPool);

		init();
		
	}

	/// <summary>
	/// Public so a session can be restarted; it destroys and respawns the player car, the roads and
	/// the rival instead of keeping them.
	/// </summary>
	public void init() {
		
		setGameState(eGameState.begin);
		if ( !_modoDebug ) {
			_timer = InitialTime;
		} else {
			_timer = 0.0f;
		}
		_checkPointCount = 0;
		GameObject.Find("CheckPoint").transform.position = new Vector3(8.74f, 3.77f, 6000);
		_score = 0;
		_healt = MaxHealth;
		_playerWinRace = false;
		_cantOverTakes = 0;
		_totalHighSpeedTime = 0;
		_maxHighSpeedTime = 0;
		_lastHighSpeedTime = 0;
		_clearLastHighSpeedTime = false;
		_distance = 0;
		_oppositeDistance = 0;
		_countDownTime = 0;
		_countDownCount = 0;
		_roadCount = 1;
		_maxRoadCount = 20;
		_roadType = eRoadType.RoadField;
		// Car type and mode are reread on each init, so choices made in menus apply on restart.
		PlayerCarType = Configuration.Instance.getPlayerCarType();
		
		GameMode = Configuration.Instance.getGameMode();
		crearPlayerCar();
		
		crearRoad();
		if ( GameMode == eGameMode.Race ) {
			crearIACarRace();
		}		
		_iaCarsPool.init();
		
		
		// e.g. AnchoRoad 10 gives a bound of 4.
		_maxPosOppositeDistance = AnchoRoad * 0.4f;

		if ( Configuration.Instance.getNightMode() ) {
			GameObject.Find("RoadLights").transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		}
		GameObject.Find("IACarSpawner").transform.position = new Vector3(10.0f, 0.0f, 100.0f);

		if ( Configuration.Instance.getNightMode() ) {
			foreach( GameObject shadow in GameObject.FindGameObjectsWithTag("CarShadow") ) {
				GameObject.Destroy(shadow);
			}
		}
	}
	
	/// <summary>
	/// Destroys any earlier rival and spawns a copy of the player's own car prefab in lane 1 at z
	/// 50, beside the player, who starts in lane 2.
	/// </summary>
	void crearIACarRace() {
		Destroy(GameObject.FindWithTag("IACarRace"));
		
		GameObject car = 
			GameObject.Instantiate(_PrefabsList.getPlayerCar(PlayerCarType)
		                       , new Vector3( AnchoRoad / CantidadCarriles * 1 + AnchoRoad / CantidadCarriles / 2
		                                             , 0.2f, 50.0f),  new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
		
		// addcheckPoint finds the rival by this tag to compare z positions.
		car.tag = "IACarRace";
		
		car.name = "IACarRace";
	}
	
	/// <summary>
	/// Race starts the car at rest in lane 2; the other modes centre it on the road and give it 10
	/// units per second forward.
	/// </summary>
	void crearPlayerCar() {
		Destroy(_playerCar);
		GameObject car = _PrefabsList.getPlayerCar(PlayerCarType); 
		
		GameObject player;
		if ( GameMode == eGameMode.Race ) {
			player = GameObject.Instantiate(car
			                                , new Vector3( AnchoRoad / CantidadCarriles * 2 + AnchoRoad / CantidadCarriles / 2
			               , 0.2f, 50.0f),  new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
			player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		} else {
			player = GameObject.Instantiate(car
			                                , new Vector3( AnchoRoad * 0.5f, 0.5f, 50.0f),  new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
			player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
		}
		

		
		GameObject.Find("Main Camera").GetComponent<CameraController>().setPlayerCar(player.transform);
		_playerCar = player;
		
	}
	
	void crearRoad() {
		
		foreach ( GameObject go in GameObject.FindGameObjectsWithTag("Road") ) {
			Destroy(go);
		}
		
		GameObject obj = _PrefabsList.getRandomRoad(eRoadType.RoadField);
		GameObject.Instantiate( obj, new Vector3(0.0f, 0.0f, 0.0f),  new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f));
	}
	
	/// <summary>
	/// Called every play frame from Update.
	/// </summary>
	void UpdateInGamePlayerCarData() {
		CarController car = _playerCar.GetComponent<CarController>();
		// The speedometer's Distance is added on every play frame, to both _distance and the
		// score.
		addDistance( car.speedometer.Distance );
		
		// Example: fast for 2 s, then slow, then fast for 1 s: the first run sets the max to 2,
		// the slow frame sets the flag, the next fast frame resets the run to 0 and it reaches 1,
		// and the max stays 2.
		if ( car.speedometer.KPH > MinVelocityHighSpeed ) {
			if ( _clearLastHighSpeedTime ) {
				_lastHighSpeedTime = 0;
				_clearLastHighSpeedTime = false;
			}
			addHighSpeedTime(Time.deltaTime);

			if ( _lastHighSpeedTime > _maxHighSpeedTime ) {
				_maxHighSpeedTime = _lastHighSpeedTime;
			}			

		} else {
			_clearLastHighSpeedTime = true;
		}
		
		if ( GameMode == eGameMode.TwoWay ) {

			// Only in TwoWay mode, and only when the car is inside the opposite-lane bound and
			// above MinVelocityOppositeDistance.
			if ( _playerCar.transform.position.x < _maxPosOppositeDistance && car.speedometer.KPH > MinVelocityOppositeDistance ) {
				addOppositeDistance( car.speedometer.Distance );
			}
		}
	}
	
	public void SavePlayerGameInfo() {
		// Coins are floor(score * coefficient), e.g. score 1234.7 with coefficient 0.5 gives 617.
		Market.Store.Instance.Give(Market.Store.Instance.FindCoin(), Mathf.Floor (_score * getCoeficienteMoney()));
		Market.Store.Instance.Save();
		
		GameObject leaderBoard = GameObject.Find("LeaderBoard");
		// The leaderboard posts are skipped when no object named LeaderBoard exists in the scene.
		if ( leaderBoard != null ) {
			leaderBoard.GetComponent<LeaderBoard>().reportScore(_score);
			leaderBoard.GetComponent<LeaderBoard>().reportMaxHighSpeedTime(_maxHighSpeedTime);
			leaderBoard.GetComponent<LeaderBoard>().reportDistance(_distance);
			leaderBoard.GetComponent<LeaderBoard>().reportOppositeDistance(_oppositeDistance);
			
		}
	}
	
	void updateCountDown() {
		if ( _countDownTime > 0.000005f ) {
			_countDownTime = 0;
			_countDownCount++;			
			GameObject.Find("CountDown").GetComponent<CountDown>().setCount(_countDownCount);		
		}
		if ( _countDownCount == 0 ) {
			GameObject.Find("CountDown").GetComponent<CountDown>().setCount(0);
		}
		// A count of 4 ends the countdown: the state switches to play, which starts the engine and
		// music sources, and both counters are cleared for the next init.
		if ( _countDownCount == 4 ) {
			setGameState(eGameState.play);
			_countDownCount = 0;
			_countDownTime = 0;
		}
		if ( Time.deltaTime < 0.0001f ) {
			_countDownTime += Time.deltaTime;
			
		}
		
		
	}
	
	void Update() {
		if( getGameState() == eGameState.play ) {
			UpdateInGamePlayerCarData();
			
			if ( GameMode != eGameMode.Race ) {
				if ( !_modoDebug ) {
					_timer -= Time.deltaTime;		
				} else {
					_timer += Time.deltaTime;		
				}
				
				// The timer is clamped to exactly 0, so the == 0.0f check below can end the
				// session.
				if ( _timer < 0 ) {
					_timer = 0.0f;
				}
			} else {
				// Race has no timer limit; it ends once a second checkpoint has been counted.
				if ( _checkPointCount > 1 ) {
					setGameState(eGameState.end);
				}
			}
			
			if ( !_modoDebug ) {
				// Exact comparison works because reduceHealth snaps low health to 0 and the timer
				// is clamped to 0.
				if ( _healt == 0.0f || _timer == 0.0f ) {
					setGameState(eGameState.end);
				}	
			}
			
		} else if ( getGameState() == eGameState.begin ) {
			updateCountDown();
		}
	}	
	
	public GameObject getPlayerCar() {
		return _playerCar;
	}
	
	public GameObject getIACar() {
		return _iaCarsPool.getIACar(); 
	}
	
	public void instantiateIACars( int pCant ) {
		// Replaces the pool without calling its init, unlike the pool that init prepares.
		_iaCarsPool = new IACarsPool(pCant);
	}
	
	public int getIACarsActive() {
		return _iaCarsPool.cantIACarActive();
	}
	
	public int getRoadCount() {
		return _roadCount;
	}
	
	public void setRoadCount( int pCount ) {
		_roadCount = pCount;
	}
	
	public int getMaxRoadCount() {
		return _maxRoadCount;
	}
	
	public void setMaxRoadCount( int pCount ) {
		_maxRoadCount = pCount;
	}
	
	public void setRoadType( eRoadType pType ) {
		_roadType = pType;
	}
	
	public eRoadType getRoadType() {
		return _roadType;
	}
	
	public float getHealth() {
		return _healt;	
	}
	
	public void reduceHealth( float pValue ) {
		// Only a tenth of the damage is applied, and anything below 1 snaps to 0, e.g. health 5
		// with pValue 45 gives 0.5 and then 0.
		_healt -= pValue * 0.1f; 
		
		if ( _healt < 1.0f ) {
			_healt = 0;
		}
	}
	
	public void addcheckPoint() {
		_checkPointCount++;
		
		if ( GameMode == eGameMode.Race ) {
			// The race bonus is paid at most once, on the first checkpoint reached while the
			// player is ahead of the rival in z; e.g. ScoreWinRace 1000 with car type index 2 adds
			// 3000.
			if ( ( _playerCar.transform.position.z > GameObject.FindWithTag("IACarRace").transform.position.z )
				&& !_playerWinRace ) {
				_playerWinRace = true;
				_score += ScoreWinRace * ( (int)Configuration.Instance.getPlayerCarType() + 1 );
			}
		} else {
			_score += ScoreCheckpoint;
		}
		// Achievements are reported at the 1st, 3rd and 5th checkpoint.
		switch (_checkPointCount) {
        case 1 :
			CGAdsSocial.Instance.NormalAcheivement("ACHIEVEMENT_ID_CHECKPOINT_1", 100);
            break;
		case 3 :
			CGAdsSocial.Instance.NormalAcheivement("ACHIEVEMENT_ID_CHECKPOINT_3", 100);
            break;
		case 5 :
			CGAdsSocial.Instance.NormalAcheivement("ACHIEVEMENT_ID_CHECKPOINT_5", 100);
			break;
		default :
            break;
        }
	}
	
	public int getCheckPointCount() {
		return _checkPointCount;
	}
	
	public bool getPlayerWinRace() {
		return _playerWinRace;
	}
	
	/// <summary>
	/// Adds CheckpointTime to the timer, capped at InitialTime.
	/// </summary>
	public void addTime() {
		// e.g. InitialTime 60, timer 50 and CheckpointTime 30 give 80, which is capped to 60.
		_timer += CheckpointTime;
		if ( _timer > InitialTime ) {
			_timer = InitialTime;
		}
	}
	
	public float getTimer() { return _timer; }
	
	void addDistance( float pDistance ) {
		_distance += pDistance;
		_score += ScoreDistance * pDistance;
	}
	
	void addOppositeDistance( float pDistance ) {
		_oppositeDistance += pDistance;
		_score += ScoreOppositeDistance * pDistance;
	}
	
	void addHighSpeedTime(float dt) {
		_lastHighSpeedTime += dt;
		_totalHighSpeedTime += dt;
		_score += ScoreHighSpeedTime * dt;
	}
	
	public void addOvertake() {
		_cantOverTakes++;
		_score += ScoreOverTake;
	}

	public float getScore() { return _score; }
	public int getOverTakes() { return _cantOverTakes; }
	public float getTotalHighSpeedTime() { return _totalHighSpeedTime; }
	public float getLastHighSpeedTime() { return _lastHighSpeedTime; }
	public float getDistance() { return _distance; }
	/// <summary>
	/// Remaining race distance; this becomes negative once _distance passes RaceDistance.
	/// </summary>
	public float getRaceDistance() { return RaceDistance - _distance; } 	
	public float getOppositeDistance() { return _oppositeDistance; }

	public int getMinVelocityOverTake() {
		return MinVelocityOverTake;
	}


	public float getCoeficienteMoney() {
		// Night mode is read at call time, so the coefficient follows the current setting.
		if ( Configuration.Instance.getNightMode() ) {
			return CoeficienteMoneyNight;
		}
		return CoeficienteMoneyDay;
	}
	
	public bool GetModoDebug() { return _modoDebug; }

	
	public void setGameState( eGameState pState ) {
		gameState.setGameState(pState);
		// init sets begin before the player car exists, which works because only the play state
		// touches _playerCar.
		if ( pState == eGameState.play ) {
			_playerCar.GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().Play();
		}
	}
	
	public eGameState getGameState() {
		return gameState.getGameState();
	}
	
	
	public void playHornSound() {
		GetComponent<AudioSource>().PlayOneShot(_hornSound);
	}
	
	public void playCrashSound() {
		// The integer Random.Range excludes its upper bound, so every clip index can be drawn.
		int rnd = Random .Range(0, _crashSounds.Length );
		GetComponent<AudioSource>().PlayOneShot(_crashSounds[rnd]);
		
	}

	public void playSkidSound() {
		GetComponent<AudioSource>().PlayOneShot(_skidSound);
	}

	public void playBackfireSound() {
		GetComponent<AudioSource>().PlayOneShot(_backfireSound);
	}

	
	public void setMusic( bool pInGame ) {
		
		if ( pInGame ) {
			// Each call advances MusicController to its next in-game track.
			GameObject.Find("MusicSource").GetComponent<MusicController>().setInGameMusic();
		} else {
			GameObject.Find("MusicSource").GetComponent<MusicController>().setMenuMusic();
		}
	}
}
