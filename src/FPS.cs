/*
 * Shows a frames-per-second count on a TextMesh, refreshed about once a second while state3 is
 * set; setState steps through gated flags that pause, resume or stop the count.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	[SerializeField] TextMesh text;
	float _timer;
	int _fps;
	
	bool state1 = false;
	bool state2 = false;
	bool state3 = false;
	bool state4 = false;
	bool state5;
	string oldScene;

	void Start () {
		oldScene = Application.loadedLevelName;
		if(GameObject.Find("GUI Camera")){
			transform.position =   new Vector3(-8.27f,5.09f,1f);
		}
		
		_timer = 0.0f;
		_fps = 0;
		state1 = false;
		state2 = false;
		state3 = true;
		state4 = false;
	}
	
	void Update () {
		if( Application.loadedLevelName != oldScene){
			oldScene = Application.loadedLevelName;
			transform.position =   new Vector3(-8.27f,5.09f,1f);			
		}
		
		if( state3 == true){
			_timer += Time.deltaTime;
			_fps++;
			// The timer resets to zero instead of subtracting one second, so each reading covers
			// slightly more than a second and the leftover time is dropped.
			if( _timer > 1){
				_timer = 0.0f;
				if(text != null){
					text.text = _fps.ToString();
				}
				_fps = 0;
			}
		}
	}
	
	/// <summary>
	/// Each step needs the previous one: 2 acts only after 1, 3 only after 2, and 4 only while
	/// counting; 1 pauses the count and 3 resumes it.
	/// </summary>
	public void setState(int pId){
		if(pId == 1){
			state1 = true;
			state2 = false;
			state3 = false;
		}else if( pId == 2 && state1 == true){
			state1 = false;
			state2 = true;
			state3 = false;
		}else if (pId == 3 && state2 == true){
			state1 = false;
			state2 = false;
           	state3 = true;
		}else if ( pId == 4 && state3 == true){
			state3 = false;
			state4 = true;
			text.text = "000";
		}
	}
}
