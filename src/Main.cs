/*
 * Boot loader that runs one loading step per frame, using state both as the step index and as the
 * progress value (state * 10 percent). Steps 1 to 4 instantiate and then destroy prefabs, and
 * steps 6 to 9 load music clips. Steps 5 and 10 keep PrefabsList and MusicSource as children of
 * this persistent object, and step 10 then loads the main menu. After step 10, state keeps
 * increasing and the default case does nothing.
 */
using UnityEngine;
using System.Collections;

public class Main : MonoBehaviour {
	[SerializeField] private TextMesh text;
	[SerializeField] private Material _progressBar;
	[SerializeField] private GameObject _progressArrow;
	float progress;
	int state;
	/// <summary>
	/// Only the first instance survives; later copies destroy themselves in Awake, and OnDestroy
	/// clears the slot only for the owner.
	/// </summary>
	private static Main s_instance = null;
	
	void Awake() {
		if(s_instance == null) {
			s_instance = this;			
			DontDestroyOnLoad(gameObject);
			Initialize ();
		}
		else {			
			Destroy (gameObject);
		}
	}
	
	void OnDestroy() {
		if ( s_instance == this ) {			
			s_instance = null;
		}
	}
	
	private void Initialize() {
		// The first Update runs the first step.
		state = 1;
		
	}
	
	void Start () {
		// e.g. state 1 sets a width of 0.1 and shows "10 %".
		_progressBar.SetFloat("_Width", state * 0.1f );
		if ( text != null ) {
			text.text = (state * 10).ToString() + " %";
		}
	}
	
	void Update () {
		// Progress is drawn before the step runs, so the bar shows the step about to execute.
		_progressBar.SetFloat("_Width", state * 0.1f );
		if ( text != null ) {
			text.text = (state * 10).ToString() + " %";
		}
		
		switch( state ) {
		case 1 : 
			loadPrefab("PrefabsObjects", false);
			break;
		case 2 : 
			loadPrefab("PrefabsPlayerCars", false);
			break;
		case 3 : 
			loadPrefab("PrefabsIAcars", false);
			break;
		case 4 : 
			loadPrefab("PrefabsRoads", false);
			break;
		case 5 : 
			loadPrefab("PrefabsList", true);
			break;
		case 6 : 
			loadMusic("Music/tr1");
			break;
		case 7 : 
			loadMusic("Music/tr2");
			break;
		case 8 : 
			loadMusic("Music/tr3");
			break;
		case 9 : 
			loadMusic("Music/tr4");
			break;
		case 10 : 
			loadPrefab("MusicSource", true);
			Application.LoadLevel("2_MainMenu");
			break;		
		default : 
			break;
		}
		state++;
	}
	
	void loadMusic( string pName ) {
		Resources.Load(pName);
	}
	
	void loadPrefab( string pName, bool pPersist ) {
		GameObject go = Instantiate( Resources.Load(pName) ) as GameObject;
		// Persisted objects are named and parented under this DontDestroyOnLoad object so that
		// they survive scene changes; the others are destroyed right after instantiation.
		if( pPersist ) {
			go.name = pName;
			go.transform.parent = gameObject.transform;
		} else {
			Destroy(go);
		}
		
	}	
	
	IEnumerator LoadPrefabs( string pName ) {
		ResourceRequest request = Resources.LoadAsync( pName );
		yield return request;
	}
	
	IEnumerator girarFlecha() {
		while ( true ) {
			_progressArrow.transform.Rotate( Vector3.forward * -10.0f );
			yield return 0;
		}
	}
}
