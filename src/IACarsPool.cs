/*
 * Holds a fixed set of traffic cars, created once under an IACarPool object, and hands out
 * inactive ones, read from each car's IACarController.
 */
using UnityEngine;

public class IACarsPool {

	GameObject[] pool;

	public IACarsPool(int pCant){
		GameObject carContainer = new GameObject ();
		carContainer.name = "IACarPool";

		pool = new GameObject[pCant];
		int ia = 0;
		while (ia<pCant) {		
			// Prefabs are used in turn until the pool is full: 3 prefabs and 7 slots give 0, 1, 2,
			// 0, 1, 2, 0.
			foreach (GameObject iacar in (GameObject.FindWithTag ("PrefabsList")).GetComponent<PrefabsList> ().getIACarsList()) {								
				if (ia < pCant) {
					pool [ia] = Object.Instantiate (iacar, new Vector3 (0f, 0f, 0f), new Quaternion (0f, 0f, 0f, 0f)) as GameObject;
					pool [ia].transform.parent = carContainer.transform;
				}
				ia++;								
			}
		}
	}
	public GameObject getIACar(){
		GameObject iacar = null;

		foreach (GameObject car in pool) {
			if (!car.GetComponent<IACarController>().getIsActive()) {				
				iacar = car;				
				// Each inactive car becomes the candidate and ends the scan with a 40% chance, so
				// the pick varies. The result is null when every car is active.
				if (Random.Range (0, 10) < 4) {
					break;
				}
			}			
		}

		return iacar;
	}

	public void init(){
		foreach (GameObject car in pool) {
			car.GetComponent<IACarController>().setIsActive(false);
			car.transform.position = new Vector3 (0f, 0f, 0f);
			car.transform.rotation = new Quaternion (0f, 0f, 0f, 0f);
		}
	}

	public int cantIACarActive(){
		int cant = 0;

		foreach (GameObject car in pool) {
			if (car.GetComponent<IACarController>().getIsActive()) {				
				cant += 1;
			}			
		}

		return cant;
	}
}
