/*
 * Turns this object about z to show the player car's speed, read from a "Game" object. The angle
 * is 65 degrees minus the km/h value, so 100 km/h gives -35 degrees.
 */
using UnityEngine;

public class Tachometer : MonoBehaviour {

    private Game _game;

    void Start () {
        _game = (Game)GameObject.Find("Game").GetComponent("Game");
        this.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
    }
	
	// Update is called once per frame
	void Update () {
        if (_game.getPlayerCar().GetComponent<CarController>())
        {
            this.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 65f - _game.getPlayerCar().GetComponent<CarController>().speedometer.KPH));

        }
    }
}
