/*
 * Coroutine-based boot loader and single persistent instance. Start launches LoadAssets1, which
 * loads three prefab groups and two music tracks one at a time with Resources.LoadAsync, updating
 * the percentage text and fading its alpha. It then loads the last two tracks synchronously and
 * keeps PrefabsList and MusicSource as children of this object before loading the main menu.
 * Duplicate instances destroy themselves in Awake.
 */
using UnityEngine;
using System.Collections;


public class MainCoRutine : MonoBehaviour {
	private bool loadScene = false;
	[SerializeField] private TextMesh loadingTextNumber;
	[SerializeField] private TextMesh loadingText;
	[SerializeField] private GameObject _progressArrow;
	private int state;
	private static MainCoRutine s_instance = null;
	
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
		state = 0;
	}
	
	void Start () {
		if ( loadingTextNumber != null ) {
			loadingTextNumber.text = (state * 10).ToString() + " %";
		}
		StartCoroutine(LoadAssets1());
	}
	
	
	/// <summary>
	/// Each async load is polled until done. Text alpha is a sine of accumulated time, e.g. elapsed 0
	/// gives sin(0.5), about 0.48.
	/// </summary>
	IEnumerator LoadAssets1() {
		float elapsed = 0;
		AsyncOperation async = Resources.LoadAsync("PrefabsObjects");
       while (async.isDone == false)
       {
           elapsed += Time.deltaTime;
           loadingTextNumber.color = new Color(1, 1, 1, Mathf.Sin(elapsed * 0.5f + 0.5f));
           // Yielding the AsyncOperation suspends the coroutine until the load completes, so this
           // body runs once per asset, or not at all if the load had already finished.
           yield return async;
       }
		// Each label is set only after its load has finished.
		loadingTextNumber.text = "10 %";
		async = Resources.LoadAsync("PrefabsPlayerCars");
       while (async.isDone == false)
       {
           elapsed += Time.deltaTime;
           loadingTextNumber.color = new Color(1, 1, 1, Mathf.Sin(elapsed * 0.5f + 0.5f));
           yield return async;
       }
		loadingTextNumber.text = "20 %";
		async = Resources.LoadAsync("PrefabsIAcars");
       while (async.isDone == false)
       {
           elapsed += Time.deltaTime;
           loadingTextNumber.color = new Color(1, 1, 1, Mathf.Sin(elapsed * 0.5f + 0.5f));
           yield return async;
       }
		loadingTextNumber.text = "30 %";
		loadingTextNumber.text = "40 %";
		
		async = Resources.LoadAsync("Music/tr1");
		while (async.isDone == false)
       {
           elapsed += Time.deltaTime;
           // (elapsed + 1) * 0.5 equals elapsed * 0.5 + 0.5, the same alpha curve as the earlier
           // loops.
           loadingTextNumber.color = new Color(1, 1, 1, Mathf.Sin((elapsed+1) * 0.5f));
           yield return async;
       }		
		loadingTextNumber.text = "50 %";
		async = Resources.LoadAsync("Music/tr2");
		while (async.isDone == false)
       {
           elapsed += Time.deltaTime;
           loadingTextNumber.color = new Color(1, 1, 1, Mathf.Sin((elapsed+1) * 0.5f));
           yield return async;
       }
		// Asks Unity to release assets that nothing references before the synchronous loads
		// continue.
		Resources.UnloadUnusedAssets();
		loadingTextNumber.text = "60 %";
		// The remaining steps run within one frame, so the labels from 60 to 100 percent are
		// overwritten without being drawn in between.
		loadMusic("Music/tr3");
		loadingTextNumber.text = "70 %";
		loadMusic("Music/tr4");
		loadingTextNumber.text = "80 %";
		loadPrefab("PrefabsList", true);
		loadingTextNumber.text = "90 %";
		loadPrefab("MusicSource", true);
		loadingTextNumber.text = "100 %";
		
		
		// This object survives the load and carries the PrefabsList and MusicSource children with
		// it.
		Application.LoadLevel("2_MainMenu");
		
	}
	
	/// <summary>
	/// Each step issues a load and yields once, so the steps advance one per frame without waiting
	/// for their loads to finish.
	/// </summary>
	IEnumerator LoadAssets() {
		
		Resources.LoadAsync("Resources/PrefabsPlayerCars", typeof(GameObject));
		loadScene = false;
		 yield return true;

		Resources.LoadAsync("Resources/PrefabsIAcars", typeof(GameObject));
		loadScene = false;
		yield return true;
		
		Resources.LoadAsync("Resources/PrefabsRoads", typeof(GameObject));
		loadScene = false;
		yield return true;
		
		loadPrefab("PrefabsList", true);
		loadScene = false;
		yield return true;
		
		Resources.LoadAsync("Resources/Music/tr1");
		loadScene = false;
		yield return true;
		Resources.LoadAsync("Resources/Music/tr2");
		loadScene = false;
		yield return true;
		
		Resources.LoadAsync("Resources/Music/tr3");
		loadScene = false;
		yield return true;
		
		Resources.LoadAsync("Resources/Music/tr4");
		loadScene = false;
		yield return true;
		
		loadPrefab("MusicSource", true);
		loadScene = false;
		yield return true;
		
		Application.LoadLevel("2_MainMenu");
		loadScene = false;
		yield return true;

	}	
	
	
	void loadPrefab( string pName, bool pPersist ) {
		// Same behaviour as Main.loadPrefab: persisted objects are parented here to survive scene
		// loads, and the others are destroyed at once.
		GameObject go = Instantiate( Resources.Load(pName) ) as GameObject;
		if( pPersist ) {
			go.name = pName;
			go.transform.parent = gameObject.transform;
		} else {
			Destroy(go);
		}
		
	}
	
	void loadMusic( string pName ) {
		Resources.Load(pName);
	}
}
