/*
 * Slides a bar between a hidden and a shown position: show() starts the slide in, and once the bar
 * has rested 2.5 s at the shown x it slides back out.
 */
using UnityEngine;

public class ShowBar : MonoBehaviour {
	const float cMaxShowTime = 2.5f;
	const float cSlideTime = 1.0f;
	
	float _time;
	Vector3 _showPos;
	Vector3 _hidePos;
	bool _show;
	
	public void init( bool pLeft){
		_show = false;
		_hidePos = transform.position;
		_showPos = transform.position;
		if( pLeft == true){
			// The hidden spot is 2 units times the x scale factor off to one side, so at 3 units
			// per second with a factor of 1 the slide takes about 0.67 s.
			_hidePos.x -= 2.0f * Configuration.Instance.getScaleXFactor();
		}
		else{
			_hidePos.x += 2.0f * Configuration.Instance.getScaleXFactor();
		}
		transform.position = _hidePos;
	}
	
	public void show(){
		_show = true;
	}
	
	void Start () {
	}
	
	void Update () {
		if( gameObject.transform.position.x == _showPos.x){
			_time += Time.deltaTime;
		}
		
		if(_time > cMaxShowTime){
			_time = 0;
			_show = false;
		}
		
		if( _show == true){
				transform.position = Vector3.MoveTowards( gameObject.transform.position, _showPos, Time.deltaTime*3);
		}
		else{
				transform.position = Vector3.MoveTowards( gameObject.transform.position, _hidePos, Time.deltaTime*3);
		}
	}
}
