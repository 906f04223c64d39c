/*
 * Persistent registry of inspector-assigned prefabs. getRandomRoad picks uniformly from the array
 * for a road type, getPlayerCar scans the player cars for a matching CarController type, and the
 * other getters return the arrays and effect prefabs as assigned.
 */
using UnityEngine;

public class PrefabsList : MonoBehaviour {
	
	[SerializeField] private GameObject[] RoadsField;
	[SerializeField] private GameObject[] RoadsFieldEnd;
	[SerializeField] private GameObject[] RoadsConstruction;	
	[SerializeField] private GameObject[] RoadsBridge;	
	[SerializeField] private GameObject[] RoadsBridgeEnd;	
	[SerializeField] private GameObject[] RoadsCity;
	[SerializeField] private GameObject[] RoadsPort;
	[SerializeField] private GameObject[] PlayerCars;
	[SerializeField] private GameObject[] IACars;
	[SerializeField] private GameObject SkidMark;
	[SerializeField] private GameObject Spark;
	[SerializeField] private GameObject CarFlames;
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public GameObject[] getIACarsList() {
		return IACars;
	}
	
	public GameObject getRandomRoad( eRoadType pType ) {
		int index;
		GameObject go = null;
		switch (pType) {
		case eRoadType.RoadField :
			// The integer Random.Range excludes its upper bound, so every element can be picked;
			// an empty array gives index 0, which is out of range, so each requested type needs at
			// least one prefab.
			index = Random.Range(0, RoadsField.Length);
			go = RoadsField[index];
			break;
		case eRoadType.RoadFieldEnd :
			index = Random.Range(0, RoadsFieldEnd.Length);
			go = RoadsFieldEnd[index];			
			break;
		case eRoadType.RoadConstruction :
			index = Random.Range(0, RoadsConstruction.Length);
			go = RoadsConstruction[index];			
			break;		
		case eRoadType.RoadCity:
			index = Random.Range(0, RoadsCity.Length);
			go = RoadsCity[index];			
			break;
		case eRoadType.RoadBridge :
			index = Random.Range(0, RoadsBridge.Length);
			go = RoadsBridge[index];			
			break;
		case eRoadType.RoadBridgeEnd :
			index = Random.Range(0, RoadsBridgeEnd.Length);
			go = RoadsBridgeEnd[index];			
			break;
		case eRoadType.RoadPort:
			index = Random.Range(0, RoadsPort.Length);
			go = RoadsPort[index];			
			break;
		}
		
		// A road type without a case leaves go null.
		return go;
	}
	
	public GameObject getPlayerCar(ePlayerCarType pType) {
		GameObject car = null;
		// The last matching prefab wins, and the method returns null when none matches; each entry
		// needs a CarController, or GetComponent returns null and the type check throws.
		foreach( GameObject go in PlayerCars) {
			if ( go.GetComponent<CarController>().getCarType() == pType ) {
				car = go;
			}
		}
		return car;
	}
	
	public GameObject getSkidMark() {
		return SkidMark;
	}
	
	public GameObject getSpark() {
		return Spark;
	}
	
	public GameObject getCarFlames() {
		return CarFlames;
	}
}
