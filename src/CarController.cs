/*
 * Drives one car, either the player's or a race opponent, by writing Rigidbody velocities directly
 * each frame and using wheel colliders mainly for engine RPM, torque and wheel visuals. Each
 * Update reads the Inputer axes, which are either filled from outside or by the race AI routine,
 * then updates speed, RPM, gear and engine pitch. During play it also sets lateral and forward
 * velocity, and then clamps position and rotation in limitMovements. Engine, brake and handling
 * strength come from upgrade levels applied in Start through loadUpgrades. The GameObject tag
 * decides the role: "PlayerCar" gets stored upgrades, skidmarks, camera shake and sounds, while
 * "IACarRace" gets maximum upgrades, AI steering and speed matched to the player. Start must run
 * before Update, because it creates the speedometer and inputer.
 */
using UnityEngine;
using VolumetricLines;
using System;
using Market;

public class CarController : MonoBehaviour
{
	/// <summary>
	/// Used as the key for upgrade tickets in the store and for rim radius lookups in configCar.
	/// </summary>
	[SerializeField]
	private ePlayerCarType _carType;


    /// <summary>
    /// Child renderers of this object with a material named "Body (Instance)" are recolored; its
    /// own Renderer gets the reflection color for race opponents.
    /// </summary>
    [SerializeField]
    private GameObject _body;

	/// <summary>
	/// Links a visual wheel transform to its WheelCollider; rotationValue accumulates spin in
	/// degrees and skidmarkTime measures how long skid conditions have lasted.
	/// </summary>
	[Serializable]
	public class Wheel
	{
		public Transform transform;
		public WheelCollider collider;
		public float rotationValue;
		public float skidmarkTime;
		public ParticleSystem psSmoke;
		public bool isFront;
		public bool isLeft;

		private GameObject _skidmark;

		public GameObject getSkidmark()
		{
			return _skidmark;
		}
		/// <summary>
		/// Spawns the skidmark prefab from the object tagged PrefabsList as a sibling of the wheel,
		/// lowered by radius minus 0.2 (radius 0.4 gives 0.2 below the wheel center). Only rear
		/// wheels of non-"IACarRace" cars call this; wheels without a skidmark skip that logic in
		/// WheelActions.
		/// </summary>
		public void setSkidmark()
		{
			_skidmark = Instantiate( GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getSkidMark());
			_skidmark.transform.parent = transform.parent;
			_skidmark.transform.position = transform.position - new Vector3(0, collider.radius - 0.2f,0);
		}
	}
	/// <summary>
	/// Engine RPM is rear wheel rpm times gearRatios[currentGear]; maxRPM and force scale linearly
	/// with upgradeLevel as base * (1 + Common.cCoeficienteUpgrade * level).
	/// </summary>
	[Serializable]
	public class Engine
	{
		public float[] gearRatios;
		public int currentGear;
		[SerializeField]
		private float _force;		
		public float minRPM;
		private int upgradeLevel;

		/// <summary>
		/// Example: a _maxRPM of 6000 at level 2 gives 6000 * (1 + 2 * Common.cCoeficienteUpgrade);
		/// level 0 leaves the base unchanged.
		/// </summary>
		public float maxRPM { get { return _maxRPM * (1 + (Common.cCoeficienteUpgrade * upgradeLevel)); } } 
		public float force { get{ return _force * (1 + (Common.cCoeficienteUpgrade * upgradeLevel));} }


		public void upgrade(int pLevel)
		{
			upgradeLevel = pLevel;
		}
        public float getLevel()
        {
            return configCar.getVelocityInfo(upgradeLevel);
        }

        /// <summary>
        /// Reports the base max RPM divided by 100, the same scale as getMaxLevel and getNextLevel
        /// (6000 gives 60).
        /// </summary>
        public float getOriginalLevel()
        {
            return (_maxRPM * 0.01f);
        }
        /// <summary>
        /// Top of the display scale, 15% above base: 6000 gives 69.
        /// </summary>
        public float getMaxLevel()
        {
            return ((_maxRPM * 1.15f) * 0.01f);
        }

        /// <summary>
        /// The level after the current one, held at Common.cMaxUpgrade once that is reached, run
        /// through the maxRPM formula and scaled by 0.01.
        /// </summary>
        public float getNextLevel()
        {
            int lvl;
            if (upgradeLevel == Common.cMaxUpgrade)
                lvl = upgradeLevel;
            else
                lvl = upgradeLevel + 1;
            return (_maxRPM * (1 + (Common.cCoeficienteUpgrade * lvl))) * 0.01f;
        }


        [SerializeField]
		private float _maxRPM;
		/// <summary>
		/// Overwritten every in-game Update by CalcEngineRPM before ShiftGears reads it.
		/// </summary>
		public float RPM;

        [SerializeField]
        private ConfigurationCar configCar;
    }

	/// <summary>
	/// Each upgrade level adds 2.5 to the base brake force: base 10 at level 2 gives 15.
	/// getMaxLevel adds 7.5, three levels' worth.
	/// </summary>
	[Serializable]
	public class BreakSystem
	{
		private int upgradeLevel;

		public float breakForce { get { return _breakForce + (2.5f * upgradeLevel); } }

		public void upgrade(int pLevel)
		{
			upgradeLevel = pLevel;
		}


        public float getLevel()
        {
            return breakForce;
        }

        public float getOriginalLevel()
        {
            return _breakForce;
        }
        public float getMaxLevel()
        {
            return  _breakForce + 7.5f;
        }

        /// <summary>
        /// Same cap rule as Engine.getNextLevel: at Common.cMaxUpgrade it repeats the current
        /// level.
        /// </summary>
        public float getNextLevel()
        {
            int lvl;
            if (upgradeLevel == Common.cMaxUpgrade)
                lvl = upgradeLevel;
            else
                lvl = upgradeLevel + 1;
            return _breakForce + (2.5f * lvl);
        }
		[SerializeField]
		private float _breakForce;
	}
	/// <summary>
	/// handlingForce feeds lateral acceleration, its decay and the lateral speed cap in Update,
	/// with 2.5 added per upgrade level.
	/// </summary>
	[Serializable]
	public class Handling
	{
		private int upgradeLevel;

		public float handlingForce { get { return _handlingForce + (2.5f * upgradeLevel); } }

		public void upgrade(int pLevel)
		{
			upgradeLevel = pLevel;
		}

        public float getLevel()
        {
            return handlingForce;
        }

        public float getOriginalLevel()
        {
            return _handlingForce;
        }
        public float getMaxLevel()
        {
            return  _handlingForce + 7.5f;
        }

        public float getNextLevel()
        {
            int lvl;
            if (upgradeLevel == Common.cMaxUpgrade)
                lvl = upgradeLevel;
            else
                lvl = upgradeLevel + 1;
            return _handlingForce + (2.5f * lvl);
        }

		[SerializeField]
		private float _handlingForce;
	}
	/// <summary>
	/// Control state for one frame: vertical above 0 is throttle and below 0 is brake, horizontal
	/// steers. Update zeroes the axes at its end, and horn is cleared once handled.
	/// </summary>
	public class Inputer
	{
		public bool handbreak;
		public float vertical;
		public float horizontal;
		public bool horn;

		public void SetAxis(float pVertical, float pHorizontal)
		{
			horizontal = pHorizontal;
			vertical = pVertical;
		}
		public void SetHorn(bool pHorn)
		{
			horn = pHorn;
		}
	}
	/// <summary>
	/// Zeroing x and y makes Distance measure only travel along z since the previous call; lastPos
	/// starts at the origin, so the first Distance is measured from there. MPH divides by 1.609344
	/// km per mile, so 100 KPH gives about 62.1.
	/// </summary>
	public class Speedometer
	{
		private Vector3 lastPos;
		public float KPH;
		public float MPH;
		public float Distance;

		public void CalcSpeed(Vector3 currentPosition, float pVelocity)
		{
			currentPosition.x = 0;
			currentPosition.y = 0;
			Distance = Vector3.Distance(lastPos, currentPosition);
			lastPos = currentPosition;
			KPH = pVelocity * Common.cCoeficienteVelocidad;
			MPH = KPH / 1.609344f;
		}
	}

	/// <summary>
	/// Only wheels with isFront false receive motor torque in WheelActions.
	/// </summary>
	public Wheel wheelFL;
	public Wheel wheelFR;
	public Wheel wheelRL;
	public Wheel wheelRR;

	public Engine engine;
	public BreakSystem breakSystem;
	public Handling handling;

    /// <summary>
    /// Rear lights turn red while braking; front lights follow night mode from Start.
    /// </summary>
    public Light[] rearLights;
    public Light[] frontLights;

    /// <summary>
    /// Both are created in Start, so they are null until then.
    /// </summary>
    public Speedometer speedometer;
	private Inputer inputer;

	[SerializeField]
	private Transform _playerCarBody;
	[SerializeField]
	private Transform _exhaust1;
	[SerializeField]
	private Transform _exhaust2;

	private const float cAnguloMaximo = 5f;
	/// <summary>
	/// Also reused as the base lateral speed cap, the body pitch rate per second, the front wheel
	/// steer angle, the default ray length in detectForwardCars and the upper bound of the AI's z
	/// window behind the player.
	/// </summary>
	private const float cAnguloMaximoRotacion = 10f;
	private const float cAnguloMaximoInclinacion = 5f;

	private bool _inGame;
	private Game _game;
	private CameraController _camara;

	private bool _playSkidSound;
	private float _skidSoundTime;
	private GameObject _sparkPrefab;
	private GameObject _FlamesPrefab;

	/// <summary>
	/// Steering side for the race AI while a car is ahead; flipped at random and forced at the road
	/// edges.
	/// </summary>
	private bool _IACarRaceLeft;

    [SerializeField]
    private GameObject[] neonLights;

    [SerializeField]
    private GameObject[] rimsPrefabs;

    [SerializeField]
    private ConfigurationCar configCar;

    void Awake() {
    }

    /// <summary>
    /// Without a "Game" object the car is in showroom mode: _inGame stays false, Update skips all
    /// driving physics and the AudioListener is disabled.
    /// </summary>
    void Start ()
	{

		//buscamos el objeto Game en la escena
		GameObject game = GameObject.Find("Game");
		if( game !=null)
		{
			_inGame = true;
			_game = game.GetComponent<Game>();
		}
		else
		{
			_inGame = false;
            GetComponent<AudioListener>().enabled = false;
		}


        // Rims are built from the saved rim index for every car, race opponents included.
        crearRims(Configuration.Instance.getPlayerCarRin());

        //Centro de masas es necesario un poco mas abajo que el centro



        GetComponent<Rigidbody>().centerOfMass = new Vector3(0.0f, 0.1f, 0.0f);

		//creacion de objetos en tiempo de ejecucion
		speedometer = new Speedometer();
		inputer = new Inputer();


		// If no PrefabsList is found, spark and flame prefabs stay null.
		if( GameObject.FindWithTag("PrefabsList") )
		{
			_sparkPrefab = GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getSpark();
			_FlamesPrefab = GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getCarFlames();
		}
        for (int i = 0; i < frontLights.Length; i++)
        {
            frontLights[i].enabled = Configuration.Instance.getNightMode();
        }
		_IACarRaceLeft = false;
        _playSkidSound = false;
        _skidSoundTime = 0.0f;

        // Applied before play, so forces and RPM limits already reflect the upgrade levels.
        loadUpgrades();


        // Race opponents drop their AudioListener and only set the reflection color. The player
        // gets its saved color, rear skidmarks and the camera that collision handling shakes.
        if ( tag == "IACarRace")
		{
			Destroy(GetComponent<AudioListener>());
			setIACarRaceColor();
		}
		else
        {

            setPlayerColor(Configuration.Instance.getPlayerCarColor());

            wheelRL.setSkidmark();
			wheelRR.setSkidmark();

			//le asignamos el objeto cámara a la variable _camara
			_camara = GameObject.Find("Main Camera").GetComponent<CameraController>();

            if (Configuration.Instance.getWithNeon())
            {
                setColorNeonLight(Configuration.Instance.getPlayerNeonColor());
            }
            else
            {
                // Passing false deactivates every neon object.
                setOffNeonLight(false);
            }
        }
	}

    /// <summary>
    /// Only "PlayerCar" reads purchased levels from Market.Store for its _carType; any other tag
    /// gets Common.cMaxUpgrade on all three systems. Calling it again reapplies the current ticket
    /// levels.
    /// </summary>
    public void loadUpgrades()
    {
        if (tag == "PlayerCar")
        {
            Market.TicketCarUpgrade ticket;
            ticket = Market.Store.Instance.FindUpgradeTicket(_carType, eUpgradeType.Engine);
            engine.upgrade(ticket.upgradeLevel);
            ticket = Market.Store.Instance.FindUpgradeTicket(_carType, eUpgradeType.Brake);
            breakSystem.upgrade(ticket.upgradeLevel);
            ticket = Market.Store.Instance.FindUpgradeTicket(_carType, eUpgradeType.Handling);
            handling.upgrade(ticket.upgradeLevel);
        }
        else
        {
            engine.upgrade(Common.cMaxUpgrade);
            breakSystem.upgrade(Common.cMaxUpgrade);
            handling.upgrade(Common.cMaxUpgrade);
        }
    }

    /// <summary>
    /// Order per frame: AI input, speed, RPM for the current gear, gear shift and engine pitch; in
    /// play state horn, lateral velocity and braking; then limitMovements. Wheels, skid sound and
    /// lights run in every mode, and the axes are reset last.
    /// </summary>
    void Update()
	{
		if(_inGame)
		{
			if(tag == "IACarRace")
			{
				updateInputIACarRace();
			}

			// Only Rigidbody z velocity is used, so KPH reflects forward speed alone.
			speedometer.CalcSpeed(transform.position, gameObject.GetComponent<Rigidbody>().velocity.z);

			//obtenemos las RPM
			engine.RPM = CalcEngineRPM(engine.currentGear);
			//revisamos si debemos de cambiar de cambio
			ShiftGears();
			//Ajustamos el sonido de acuerdo con las RPM
			GetComponent<AudioSource>().pitch = Mathf.Abs(engine.RPM / engine.maxRPM) + 0.25f;
			// Pitch is |RPM / maxRPM| + 0.25, capped at 2: RPM 3000 against maxRPM 6000 gives
			// 0.75, and the cap is reached at 1.75 times maxRPM.
			if(GetComponent<AudioSource>().pitch > 2)
				GetComponent<AudioSource>().pitch = 2;

			if(_game.getGameState() == eGameState.play)
			{
				// The horn fires once per press, because the flag is cleared right after use.
				if(inputer.horn)
				{
					tocarBocina();
					inputer.horn = false;
				}
				//ajustamos la direccion
				float rotCurrent = Mathf.DeltaAngle(0, gameObject.transform.rotation.eulerAngles.y);
				float rotDesired = (Mathf.DeltaAngle(0, inputer.horizontal * handling.handlingForce)) - rotCurrent;
				if( Mathf.Abs(rotDesired) > cAnguloMaximo)
				{
					rotDesired = (rotDesired/Mathf.Abs(rotDesired)) * cAnguloMaximo;
				}
				//ajustamos la velocidad
				float velocity = gameObject.GetComponent<Rigidbody>().velocity.x;
				// Steering adds handlingForce * horizontal * dt * 2 to lateral speed; with no
				// steering it decays by 1 - handlingForce * dt * 0.3. With handlingForce 10 and dt
				// 0.02 that is +0.4 per frame at full steer, or a 0.94 decay factor.
				if(inputer.horizontal != 0)
				{
					velocity += (handling.handlingForce * inputer.horizontal * Time.deltaTime * 2);
				}
				else {
					velocity *= 1 - (handling.handlingForce* Time.deltaTime * 0.3f);
				}
				// The cap is 10 + handlingForce * 0.05 (10.5 for handlingForce 10); dividing by
				// the absolute value keeps the sign.
				if(Mathf.Abs(velocity) > cAnguloMaximoRotacion + (handling.handlingForce * 0.05f))
				{
					velocity = (velocity/Mathf.Abs(velocity)) * (cAnguloMaximoRotacion + (handling.handlingForce * 0.05f));
				}

                //ajustamos la desaceleracion
                float velocityForward = gameObject.GetComponent<Rigidbody>().velocity.z;
                // Braking while moving backward stops forward motion; otherwise it subtracts
                // breakForce * dt, doubled for any tag other than "PlayerCar". limitMovements then
                // enforces a floor of 11.5 during play.
                if (inputer.vertical < 0)
                {
                    if (velocityForward < 0)
                    {
                        velocityForward = 0;
                    }
                    else
                    {
                        if (tag == "PlayerCar")
                        {
                            velocityForward -= (breakSystem.breakForce * Time.deltaTime);
                        }
                        else
                        {
                            velocityForward -= (breakSystem.breakForce * 2 * Time.deltaTime);
                        }
                    }
                }

                //asignamos las velocidades
                gameObject.GetComponent<Rigidbody>().velocity = new Vector3(velocity, gameObject.GetComponent<Rigidbody>().velocity.y, velocityForward);
			}
			// Runs on every in-game frame, not only in play state, so position and rotation clamps
			// always apply.
			limitMovements();
		}
        // Wheel torque and visuals run even outside a game.
        WheelActions(wheelFL);
		WheelActions(wheelFR);
		WheelActions(wheelRL);
		WheelActions(wheelRR);
		//playSkidAudioClip
		if( tag == "PlayerCar" )
		{
            // Steering past ±0.5 or braking above 75 KPH for more than 0.1 s plays the skid sound
            // once. _playSkidSound starts false and is set again only after the condition ends, so
            // each continuous skid sounds at most once.
            if ((inputer.horizontal > 0.5f || inputer.horizontal < -0.5f  || inputer.vertical < 0.0f) && (speedometer.KPH > 75.0f) )
            {
                _skidSoundTime += Time.deltaTime;
                if (_skidSoundTime > 0.1f)
                {
                    _skidSoundTime = 0.0f;
                    if (_playSkidSound)
                    {

                        _game.playSkidSound();
                        _playSkidSound = false;
                    }
                }
            } else
            {
                _playSkidSound = true;
                _skidSoundTime = 0.0f;
            }
		}
		//light control
		if( inputer.vertical < 0)
			ColorRearLights(Color.red, true);
		else
			ColorRearLights(Color.black, false);


		// Input must be supplied again before the next Update, or the car coasts with no steering.
		inputer.SetAxis(0,0);

	}

    /// <summary>
    /// Puts one instance of rimsPrefabs[rim] on each wheel, parented so it spins with the wheel.
    /// Multiplying localScale by the negated radius flips the sign on all three axes as well as
    /// resizing. rim must be a valid index into rimsPrefabs.
    /// </summary>
    void crearRims(int rim)
    {
        GameObject rimLeftF = (GameObject)Instantiate(rimsPrefabs[rim], wheelFL.transform.position, wheelFL.transform.rotation);
        rimLeftF.transform.localScale *= configCar.getRimRadiusFront(getCarType(), rim) * -1;
        rimLeftF.transform.parent = wheelFL.transform;

        GameObject rimRightF = (GameObject)Instantiate(rimsPrefabs[rim], wheelFR.transform.position, wheelFR.transform.rotation);
        rimRightF.transform.localScale *= configCar.getRimRadiusFront(getCarType(), rim) * -1;
        rimRightF.transform.parent = wheelFR.transform;

        GameObject rimLeftR = (GameObject)Instantiate(rimsPrefabs[rim], wheelRL.transform.position, wheelRL.transform.rotation);
        rimLeftR.transform.localScale *= configCar.getRimRadiusFront(getCarType(), rim) * -1;
        rimLeftR.transform.parent = wheelRL.transform;

        GameObject rimRightR = (GameObject)Instantiate(rimsPrefabs[rim], wheelRR.transform.position, wheelRR.transform.rotation);
        rimRightR.transform.localScale *= configCar.getRimRadiusFront(getCarType(), rim) * -1;
        rimRightR.transform.parent = wheelRR.transform;

    }

    /// <summary>
    /// By default the AI drives at full throttle and straight ahead. A positive distance means
    /// something was detected ahead: the AI brakes when closer than 0.3 times its forward speed
    /// (speed 30 means under 9 units), and otherwise steers fully left or right.
    /// </summary>
    void updateInputIACarRace()
	{

		inputer.vertical = 1;
		inputer.horizontal = 0;

		float distancia = detectForwardCars();

		if(distancia > 0)
		{
			if(distancia < GetComponent<Rigidbody>().velocity.z * 0.3f)
			{
				inputer.vertical = -1;
			}
			// Beyond 50 units there is a 1 in 20 chance per frame to flip sides, since Range(0,20)
			// on ints returns 0 to 19.
			if(distancia > 50)
			{
				int chance = UnityEngine.Random.Range(0,20);
				if(chance == 10)
					_IACarRaceLeft = !_IACarRaceLeft;
			}
			// Lane width is AnchoRoad / CantidadCarriles: with 20 and 4 lanes, the AI is forced
			// right below x 2.5 and forced left above x 17.5.
			if(transform.position.x < _game.AnchoRoad/_game.CantidadCarriles * 0.5f)
			{
				_IACarRaceLeft = false;
			}
			else if( transform.position.x >  _game.AnchoRoad/_game.CantidadCarriles * 3.5f)
			{
				_IACarRaceLeft = true;
			}

			if(_IACarRaceLeft)
			{
				inputer.horizontal = -1;
			}
			else
			{
				inputer.horizontal = 1;
			}
		}
		else
		{
			//Buscar diferencias entre posiciones iniciales para definir la posicion final
			distancia = transform.position.z - _game.getPlayerCar().transform.position.z;
			// With nothing ahead, if the AI is 1 to 10 units ahead of the player and more than 1
			// unit apart sideways, it steers toward the player's x.
			if(distancia > 1 && distancia < cAnguloMaximoRotacion)
			{
				if (Mathf.Abs( transform.position.x - _game.getPlayerCar().transform.position.x ) > 1 )
				{
					if(transform.position.x > _game.getPlayerCar().transform.position.x)
					{
						inputer.horizontal = -1;
					}
					else
					{
						inputer.horizontal = 1;
					}
				}
			}
		}



	}

	/// <summary>
	/// During play the forward speed is held at 11.5 or more. Height is clamped to [0, 0.5], and
	/// hitting the top sets vertical velocity to -20. x is kept within [1, AnchoRoad - 1].
	/// </summary>
	void limitMovements()
	{
		//Movimiento horizontal constante
		float horVelocity = GetComponent<Rigidbody>().velocity.x;



		//Velocidad minima constante todo el tiempo
		if(_game.getGameState() == eGameState.play)
		{
			// While the race is played, forward speed never drops below 11.5.
			float minVel = 11.5f;

			if(GetComponent<Rigidbody>().velocity.z < minVel)
				GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, GetComponent<Rigidbody>().velocity.y,minVel);
		}

		//Limitamos los movimientos del carro, tanto fisicos como de rotacion
		Vector3 currentPosition = transform.position;
		float tmpPosY = 0.5f;
		//El coche tiene una altura maxima dependiendo del tamaño de los wheelColliders.
		if(currentPosition.y > tmpPosY)
		{
			currentPosition.y = tmpPosY;
			GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, -20, GetComponent<Rigidbody>().velocity.z);
		}
		if(currentPosition.y < 0) //evitamos que el carro se baje de la carretera
		{
			currentPosition.y = 0;
		}
		if(currentPosition.x < 1) //evitamos que el carro se baje de la carretera
		{
			currentPosition.x = 1;
		}
		if(currentPosition.x > _game.AnchoRoad - 1) //Evitamos que el carro salga de los limites de la carretera
		{
			currentPosition.x = _game.AnchoRoad - 1;
		}

		transform.position = currentPosition;



		//limitamos la rotacion
        Vector3 currentRotation = transform.rotation.eulerAngles;
		// Yaw follows lateral velocity directly: 10 units per second sideways gives 6 degrees.
		currentRotation.y = horVelocity * 0.6f;
        transform.rotation = Quaternion.Euler(0, currentRotation.y,0);

        /* Enderezamos el cuerpo del vehiculo*/
        currentRotation = _playerCarBody.rotation.eulerAngles;
        currentRotation.y = transform.rotation.eulerAngles.y;

        // eulerAngles.x lies in [0, 360), so values above 180 become negative: 358 becomes -2.
        if (currentRotation.x > 180)
        {
            currentRotation.x -= 360;
        }

        if(currentRotation.x > 1.5f){
            currentRotation.x = 1.5f;
        }

        // Braking pitches the body up toward 1.5 at 10 degrees per second, throttle pitches it
        // down toward -1, and with no input the pitch decays by a factor of 1 - 5 * dt.
        if (inputer.vertical < 0)
        {
            if (currentRotation.x < 1.5f)
            {
                currentRotation.x += Time.deltaTime * cAnguloMaximoRotacion;
            }
                
        }
        else
         if (inputer.vertical > 0)
        {
            if (currentRotation.x > -1.0f)
            {
                currentRotation.x -= Time.deltaTime * cAnguloMaximoRotacion;
            }

        }
        else
        {
            currentRotation.x *= 1.0f - (Time.deltaTime * 5);
        }

		// Roll follows lateral velocity: 10 sideways gives 5 degrees.
		currentRotation.z = horVelocity * 0.5f;
		_playerCarBody.transform.rotation = Quaternion.Euler(currentRotation.x, currentRotation.y,currentRotation.z);


		// Keeps race opponents near the player. More than 20 units behind, the forward speed is
		// set to 1.05 times the player's; more than 110 ahead, to 0.8 times; in between it is left
		// alone.
		if( tag == "IACarRace")
		{
			if(transform.position.z < _game.getPlayerCar().transform.position.z - 20)
			{
				GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, GetComponent<Rigidbody>().velocity.y,_game.getPlayerCar().GetComponent<Rigidbody>().velocity.z * 1.05f);
			}
			else
			if (transform.position.z < _game.getPlayerCar().transform.position.z )
			{

			}
			else
			if(transform.position.z > _game.getPlayerCar().transform.position.z + 110)
			{
				GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, GetComponent<Rigidbody>().velocity.y,_game.getPlayerCar().GetComponent<Rigidbody>().velocity.z * 0.8f);
			}
		}
	}
	/// <summary>
	/// Averages the rear collider rpm and multiplies by the gear ratio, floored at 1000: rpm 400
	/// and 500 with ratio 3 gives 1350, and with ratio 2 gives 1000. gearIndex must be within
	/// gearRatios.
	/// </summary>
	float CalcEngineRPM(int gearIndex)
	{
		float tmpRPM = ((wheelRL.collider.rpm + wheelRR.collider.rpm)/2) * engine.gearRatios[gearIndex];
		if( tmpRPM < 1000)
			tmpRPM = 1000;
		return tmpRPM;
	}
	/// <summary>
	/// Spawns one flame at each exhaust, parented to the car; the player also triggers the backfire
	/// sound. _FlamesPrefab comes from PrefabsList in Start.
	/// </summary>
	void generateFlames()
	{
		GameObject flame0, flame1;
		flame0 =(GameObject) Instantiate(_FlamesPrefab, _exhaust1.position, Quaternion.identity );
		flame1 =(GameObject) Instantiate(_FlamesPrefab, _exhaust2.position, Quaternion.identity );
		flame0.transform.parent = gameObject.transform;
		flame1.transform.parent = gameObject.transform;

		if( tag == "PlayerCar" )
		{
			_game.playBackfireSound();
		}
	}
	/// <summary>
	/// Both searches reuse the same rear wheel rpm and differ only in the ratio. At or above maxRPM
	/// the lowest index whose RPM falls below maxRPM is chosen; at or below minRPM the highest
	/// index whose RPM exceeds minRPM is chosen. If no gear qualifies, the current one stays. Every
	/// change spawns flames.
	/// </summary>
	void ShiftGears()
	{
		if(engine.RPM >= engine.maxRPM)
		{
			for(int i = 0; i < engine.gearRatios.Length; i++)
			{
				if(CalcEngineRPM(i) < engine.maxRPM)
				{
					engine.currentGear = i;
					generateFlames();
					return;
				}
			}
		}
		if(engine.RPM <= engine.minRPM)
		{
			for(int i = engine.gearRatios.Length - 1; i >= 0 ; i--)
			{
				if(CalcEngineRPM(i) > engine.minRPM)
				{
					engine.currentGear = i;
					generateFlames();
					return;
				}
			}
		}

	}
	/// <summary>
	/// Zones relative to the player for race AI: more than 20 units behind gets no change; 0 to 20
	/// behind gets force and RPM limit times 1.1; more than 110 ahead gets no change; otherwise
	/// force times 1.005, with the RPM limit times 0.96 above gear 4.
	/// </summary>
	void WheelActions(Wheel wheel)
	{
		float motorTorque = 0;
		float tmpForce = engine.force;
        float tmpMaxRPM = engine.maxRPM;

        if (tag == "IACarRace")
        {
			if(transform.position.z < _game.getPlayerCar().transform.position.z - 20)
			{
                /* La IA debe estar siempre frente al objeto */
			}
			else if (transform.position.z < _game.getPlayerCar().transform.position.z )
			{

                /* La IA debe de tratar de alcanzar al jugador*/
                tmpMaxRPM = tmpMaxRPM * 1.1f;
                tmpForce = tmpForce * 1.1f;
			}
			else  if(transform.position.z > _game.getPlayerCar().transform.position.z + 110)
			{

            }
			else
			{
				tmpForce = tmpForce * 1.005f;
                //Si esta por encima de la velocidad del jugador debe de intenta mantener la distancia
                if (engine.currentGear > 4)
                    tmpMaxRPM = tmpMaxRPM * 0.96f;
            }
        }

        // Only rear wheels under the RPM limit get torque. Throttle gives force times vertical,
        // and coasting above 50 KPH gives 10% of the unboosted engine.force. Braking gives zero
        // torque, because braking is done on velocity in Update.
        if ( !wheel.isFront  && Mathf.Abs(engine.RPM) < tmpMaxRPM  )
		{
			if(inputer.vertical > 0 && tmpMaxRPM >= 0)
			{

				motorTorque += (tmpForce * inputer.vertical);
			}
			else if(inputer.vertical == 0  && speedometer.KPH > 50) {
				motorTorque += engine.force * 0.1f;
			}
		}

		//asignamos el torque
		wheel.collider.motorTorque = motorTorque;

		// The visual wheel sits on the ground hit by a downward ray of length suspension plus
		// radius; with no hit it hangs at full suspension extension.
		RaycastHit hit;
		Vector3 wheelPosition = wheel.collider.transform.TransformPoint(wheel.collider.center);
		if (Physics.Raycast(wheelPosition, -wheel.collider.transform.up , out hit, wheel.collider.suspensionDistance + wheel.collider.radius))
		{
			wheel.transform.position = hit.point + (wheel.collider.transform.up * wheel.collider.radius);
		} else
		{
			wheel.transform.position = wheelPosition - (wheel.collider.transform.up * wheel.collider.suspensionDistance);
		}

		// rpm / 60 * 360 gives 6 degrees per second per rpm: 100 rpm over a 0.02 s frame adds 12
		// degrees.
		wheel.rotationValue += wheel.collider.rpm * 6 * Time.deltaTime;

		//aplicamos la rotacion de las ruedas
		if( wheel.isFront)
		{
			// Front wheels also yaw by horizontal times 10 degrees.
			wheel.transform.rotation = wheel.collider.transform.rotation * Quaternion.Euler(wheel.rotationValue, inputer.horizontal * cAnguloMaximoRotacion, 0);
		} else
		{
			wheel.transform.rotation = wheel.collider.transform.rotation * Quaternion.Euler(wheel.rotationValue, 0.0f, 0.0f);
		}

        //gestionamos los skidmarks
        if (wheel.getSkidmark() != null)
        {
            // Steering right marks left wheels, steering left marks right wheels, and braking
            // marks both, above 75 KPH. The mark shows after 0.1 s and hides again after 0.3 s.
            // Otherwise the timer halves each frame (0.25, 0.125, 0.0625) until it drops below
            // 0.1, then resets and hides.
            if ( ( ( (inputer.horizontal > 0.5f) && wheel.isLeft) || ( (inputer.horizontal < -0.5f) && !wheel.isLeft ) || inputer.vertical < 0.0f ) && (speedometer.KPH > 75.0f) )
            {
                wheel.skidmarkTime += Time.deltaTime;
                if (wheel.skidmarkTime > 0.3f)
                {
                    wheel.getSkidmark().SetActive(false);
                } else
                if (wheel.skidmarkTime > 0.1f)
                {
                    wheel.getSkidmark().SetActive(true);
                }
            } else
            {
                wheel.skidmarkTime = wheel.skidmarkTime * 0.5f;
                if (wheel.skidmarkTime < 0.1f && wheel.skidmarkTime > 0)
                {
                    wheel.skidmarkTime = 0.0f;
                    wheel.getSkidmark().SetActive(false);
                }
            }
        }
	}
	/// <summary>
	/// Plays the horn, then casts a ray 20 units along world +z at height 0.5 and calls darLugar on
	/// every "IACar" it passes through.
	/// </summary>
	void tocarBocina()
	{
		_game.playHornSound();
		Vector3 origin = gameObject.transform.position;
		origin.y = 0.5f;
		RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.forward, 20);
		if(hits.Length > 0)
		{
			foreach(RaycastHit hit in hits)
			{
                if (hit.collider.gameObject.tag == "IACar")
                {
                    IACarController iaController = hit.collider.gameObject.GetComponent<IACarController>();
                    iaController.darLugar();
                }
			}
		}
	}
	void ColorRearLights(Color color, bool pEnabled)
	{
        for (int i = 0; i < rearLights.Length; i++)
		{
            rearLights[i].color = color;
            rearLights[i].enabled = pEnabled;
		}
	}
	/// <summary>
	/// Grey 0.1 reflection normally, darkened to 0.025 only in night mode during a game.
	/// </summary>
	Color getMaterialReflectionColor()
	{
        Color tmpColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);

        if (Configuration.Instance.getNightMode() && _inGame) {
            tmpColor.r = 0.025f;
            tmpColor.g = 0.025f;
            tmpColor.b = 0.025f;
        }

        return tmpColor;
	}
	/// <summary>
	/// Affects only the material on _body's own Renderer, not the child body materials.
	/// </summary>
	void setIACarRaceColor()
	{

		_body.GetComponent<Renderer>().material.SetColor("_ReflectColor", getMaterialReflectionColor());
	}

    /// <summary>
    /// Removes every object tagged "PlayerCarRin" in the scene, advances the saved rim index with
    /// wraparound (with 4 prefabs, index 3 becomes 0), saves it and rebuilds the rims.
    /// </summary>
    public void setNextRin()
    {
        foreach (GameObject rim in      GameObject.FindGameObjectsWithTag("PlayerCarRin"))
        {
            Destroy(rim);
        }
        int nextRin = Configuration.Instance.getPlayerCarRin() + 1;
        if (nextRin >= rimsPrefabs.Length)
        {
            nextRin = 0;
        }
        Configuration.Instance.setPlayerCarRin(nextRin);
        crearRims(nextRin);
    }

    /// <summary>
    /// Same as setNextRin but steps backward, wrapping 0 to the last prefab index.
    /// </summary>
    public void setPrevRin()
    {
        foreach (GameObject rim in GameObject.FindGameObjectsWithTag("PlayerCarRin"))
        {
            Destroy(rim);
        }
        int prevRin = Configuration.Instance.getPlayerCarRin() - 1;
        if (prevRin < 0)
        {
            prevRin = rimsPrefabs.Length-1;
        }
        Configuration.Instance.setPlayerCarRin(prevRin);
        crearRims(prevRin);
    }

    /// <summary>
    /// Applies a random opaque color to every instanced material named "Body (Instance)" under
    /// _body and saves it as the player's color.
    /// </summary>
    public bool setPlayerColor()
    {
        bool tmpResult = false;

        Color tmpColor = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);


        foreach (Renderer childrenRenderer in _body.GetComponentsInChildren<Renderer>() )
        {
            foreach( Material childrenMaterial in childrenRenderer.materials)
            {
                if (childrenMaterial.name == "Body (Instance)")
                {
                    childrenMaterial.color = tmpColor;
                }
            }
        }
        Configuration.Instance.setPlayerCarColor(tmpColor);
        return tmpResult;
    }

    /// <summary>
    /// Same random recolor as setPlayerColor() but not saved, so Start will restore the saved color
    /// the next time the car loads.
    /// </summary>
    public void changePlayerColor()
    {
        Color tmpColor = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);


        foreach (Renderer childrenRenderer in _body.GetComponentsInChildren<Renderer>())
        {
            foreach (Material childrenMaterial in childrenRenderer.materials)
            {
                if (childrenMaterial.name == "Body (Instance)")
                {
                    childrenMaterial.color = tmpColor;
                }
            }
        }
    }

    /// <summary>
    /// Applies the given color without saving it; Start uses this with the saved color.
    /// </summary>
    public void setPlayerColor(Color val)
    {
        foreach (Renderer childrenRenderer in _body.GetComponentsInChildren<Renderer>())
        {
            foreach (Material childrenMaterial in childrenRenderer.materials)
            {
                if (childrenMaterial.name == "Body (Instance)")
                {
                    childrenMaterial.color = val;
                }
            }
        }
    }

    /// <summary>
    /// Casts three forward rays at height 0.5 from 40% of the collider depth ahead of center: one
    /// at the center, one half a width right and one half a width left. Length is half the forward
    /// speed when moving forward (speed 40 gives 20), else 10. Requires a BoxCollider.
    /// </summary>
    float detectForwardCars()
	{
		//creamos varios rayos, uno en la mitad mas uno a cado lado
		BoxCollider tmpCollider = gameObject.GetComponent<Collider>() as BoxCollider;
		Vector3 tmpOrigin,tmpDirection;
		tmpOrigin = gameObject.transform.position;

		float tmpMagnitudVectorRay = cAnguloMaximoRotacion;
		tmpDirection = Vector3.forward;

		if(GetComponent<Rigidbody>().velocity.z > 0)
		{
			tmpMagnitudVectorRay = GetComponent<Rigidbody>().velocity.z * 0.5f;
		}

		tmpOrigin.z += tmpCollider.size.z * 0.4f;
		tmpOrigin.y = 0.5f;

		RaycastHit[] hits = Physics.RaycastAll(tmpOrigin, tmpDirection, tmpMagnitudVectorRay);
		if(hits.Length > 0)
		{
			foreach( RaycastHit hit in hits)
			{
				if(hit.collider.gameObject != gameObject)
				{
					// Returns the z gap to an "IACar" ahead. A "PlayerCar" hit returns its gap
					// plus 100, which exceeds the 50-unit threshold and stays positive. 0 means
					// nothing was found.
					if( hit.collider.gameObject.tag == "IACar" )
					{
						if(hit.collider.gameObject.transform.position.z > transform.position.z )
							return hit.collider.gameObject.transform.position.z - transform.position.z;
					}
					else
					if( hit.collider.gameObject.tag == "PlayerCar" )
					{
						return hit.collider.gameObject.transform.position.z - transform.position.z + 100;
					}
				}
			}
		}


		// First shift moves half a width right; the later subtraction of a full width ends half a
		// width left.
		tmpOrigin.x += tmpCollider.size.x * 0.5f;

		hits = Physics.RaycastAll(tmpOrigin, tmpDirection, tmpMagnitudVectorRay);
		if(hits.Length > 0)
		{
			foreach( RaycastHit hit in hits)
			{
				if(hit.collider.gameObject != gameObject)
				{
					if( hit.collider.gameObject.tag == "IACar" )
					{
						if(hit.collider.gameObject.transform.position.z > transform.position.z )
							return hit.collider.gameObject.transform.position.z - transform.position.z;
					}
					else
					if( hit.collider.gameObject.tag == "PlayerCar" )
					{
						return hit.collider.gameObject.transform.position.z - transform.position.z + 100;
					}
				}
			}

		}

		tmpOrigin.x -= tmpCollider.size.x;

		hits = Physics.RaycastAll(tmpOrigin, tmpDirection, tmpMagnitudVectorRay);
		if(hits.Length > 0)
		{
			foreach( RaycastHit hit in hits)
			{
				if(hit.collider.gameObject != gameObject)
				{
					if( hit.collider.gameObject.tag == "IACar" )
					{
						if(hit.collider.gameObject.transform.position.z > transform.position.z )
							return hit.collider.gameObject.transform.position.z - transform.position.z;
					}
					else
					if( hit.collider.gameObject.tag == "PlayerCar" )
					{
						return hit.collider.gameObject.transform.position.z - transform.position.z + 100;
					}
				}
			}

		}
		return 0;
	}





	/// <summary>
	/// Every contact with an "IACar" sets its collision flag. Only the player's first hit on a
	/// given car reduces health and shakes the camera by |KPH|, halves its own speed, plays the
	/// crash sound and spawns a spark at the first contact point.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "IACar")
		{
			IACarController IAController = col.gameObject.GetComponent<IACarController>();
			if(!IAController.getCollision())
			{
				IAController.setCollision();
			}

			float tmpSpeedInertia = Mathf.Abs( speedometer.KPH);
			if(tag == "PlayerCar" && !IAController.getPlayerCarCollision())//Si la colision es con el jugador reducimos la cantidad de vida
			{
				IAController.setPlayerCarCollision();

                if (Configuration.Instance.getVibrate())
                {
				    Handheld.Vibrate ();
                }

				_game.reduceHealth(tmpSpeedInertia);
				_camara.setCollision(tmpSpeedInertia);
				GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity * 0.5f;
				_game.playCrashSound();

				//creamos la chispa
      			GameObject spark = (GameObject)Instantiate(_sparkPrefab, new Vector3(col.contacts[0].point.x, 0.5f, col.contacts[0].point.z),Quaternion.identity);
				spark.transform.parent = gameObject.transform;


			}

			// -1 when the other car is to the right, with greater x.
			float tmpLeftOrRight = 1f;
			if(gameObject.transform.position.x < col.gameObject.transform.position.x)
			{
				tmpLeftOrRight = -1f;
			}

			//Impulsar el otro carro
			if(col.gameObject.GetComponent<Rigidbody>() != null)
			{
				// Spins the other car about y by -10 * side * KPH * 0.01: at 80 KPH with the other
				// car on the right that is +8 radians per second. Its velocity is set to 10% of
				// this car's.
				col.gameObject.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0, -10f * tmpLeftOrRight * tmpSpeedInertia * 0.01f, 0);
				col.gameObject.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity * 0.1f;
			}
		}
	}
	/// <summary>
	/// While the player stays in contact with either AI tag, it is nudged 0.05 * timeScale away
	/// from the other car's side on each call, so the nudge shrinks in slow motion.
	/// </summary>
	void OnCollisionStay(Collision collisionInfo)
	{		
		Collider collider = collisionInfo.collider;
		if(tag == "PlayerCar")
		{
			if(collider.tag == "IACar" || collider.tag == "IACarRace")
			{
				Vector3 newPosition = GetComponent<Rigidbody>().position;
				if(collider.transform.position.x < transform.position.x)
				{
					newPosition.x += 0.05f * Time.timeScale;
				}
				else
				{
					newPosition.x -= 0.05f *Time.timeScale;
				}
				transform.position = newPosition;
			}

		}
	}
    /// <summary>
    /// Returns null before Start has run.
    /// </summary>
    public Inputer getInputer() {
		return inputer;
	}
	public ePlayerCarType getCarType()
	{
		return _carType;
	}

    /// <summary>
    /// Each neon object must carry a VolumetricLineBehavior.
    /// </summary>
    public void setColorNeonLight(Color color)
    {
        foreach(GameObject neonLight in neonLights)
        {
            neonLight.GetComponent<VolumetricLineBehavior>().LineColor = color;
        }
    }

    /// <summary>
    /// val is passed straight to SetActive, so true shows the neon objects and false hides them.
    /// </summary>
    public void setOffNeonLight(bool val)
    {
        foreach (GameObject neonLight in neonLights)
        {
            neonLight.SetActive(val);
        }
    }

}
