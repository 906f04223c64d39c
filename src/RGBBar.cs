/*
 * Drives a three-slider colour picker for the player car. Start reads the saved colour, places
 * each selector along its track and sizes the coloured body behind it. Each frame, moved touches
 * that hit a selector drag it between its limits, recompute the colour and tint the car live. A
 * touch that ends on a selector saves the last computed colour to the configuration.
 */
using UnityEngine;

public class RGBBar : MonoBehaviour {
	
	[Header("Selector Colors")]	
	[SerializeField] GameObject selectorRed;
	[SerializeField] GameObject selectorGreen;
	[SerializeField] GameObject selectorBlue;

	[Header("Body Colors")]	
	[SerializeField] GameObject bodyRed;
	[SerializeField] GameObject bodyGreen;
	[SerializeField] GameObject bodyBlue;

	[Header("Limits")]	
	[SerializeField] GameObject limitLeftRed;
	[SerializeField] GameObject limitRightRed;

	[SerializeField] GameObject limitLeftGreen;
	[SerializeField] GameObject limitRightGreen;

	[SerializeField] GameObject limitLeftBlue;
	[SerializeField] GameObject limitRightBlue;

	Color newColor;

	void Start()
	{
		Color initialColor = Configuration.Instance.getPlayerCarColor();
		// Writes the same colour straight back to the configuration.
		Configuration.Instance.setPlayerCarColor( initialColor );

		float redLength = Vector3.Distance( limitLeftRed.transform.localPosition, limitRightRed.transform.localPosition );
		// Percent times length over 100 reduces to channel times track length. For example, red
		// 0.5 on a 4-unit track puts the selector 2 units right of the left limit; the offset is
		// applied on x alone, so it matches only when both limits share y and z.
		float redPercent = initialColor.r * 100f;
		float redOffset = redPercent * redLength / 100f;
		selectorRed.transform.localPosition = new Vector3( limitLeftRed.transform.localPosition.x + redOffset, selectorRed.transform.localPosition.y, selectorRed.transform.localPosition.z );

		float greenLength = Vector3.Distance( limitLeftGreen.transform.localPosition, limitRightGreen.transform.localPosition );
		float greenPercent = initialColor.g * 100f;
		float greenOffset = greenPercent * greenLength / 100f;
		selectorGreen.transform.localPosition = new Vector3( limitLeftGreen.transform.localPosition.x + greenOffset, selectorGreen.transform.localPosition.y, selectorGreen.transform.localPosition.z );

		float blueLength = Vector3.Distance( limitLeftBlue.transform.localPosition, limitRightBlue.transform.localPosition );
		float bluePercent = initialColor.b * 100f;
		float blueOffset = bluePercent * blueLength / 100f;
		selectorBlue.transform.localPosition = new Vector3( limitLeftBlue.transform.localPosition.x + blueOffset, selectorBlue.transform.localPosition.y, selectorBlue.transform.localPosition.z );

		// Each body's x scale is 1.85 times the gap between the body's and the selector's x, so a
		// gap of 2 gives 3.7; the same formula is reused on every drag.
		float rWidth = Mathf.Abs( bodyRed.transform.localPosition.x - selectorRed.transform.localPosition.x );
		bodyRed.transform.localScale = new Vector3( (rWidth*1.85f), bodyRed.transform.localScale.y, bodyRed.transform.localScale.z );
		float gWidth = Mathf.Abs( bodyGreen.transform.localPosition.x - selectorGreen.transform.localPosition.x );
		bodyGreen.transform.localScale = new Vector3( (gWidth*1.85f), bodyGreen.transform.localScale.y, bodyGreen.transform.localScale.z );
		float bWidth = Mathf.Abs( bodyBlue.transform.localPosition.x - selectorBlue.transform.localPosition.x );
		bodyBlue.transform.localScale = new Vector3( (bWidth*1.85f), bodyBlue.transform.localScale.y, bodyBlue.transform.localScale.z );
	}

	void Update( )
	{
		leerTouch();
	}


	#region METHODS

	void OnPointerHold( Vector3 position )
	{
		// Uses every camera named "GUI Camera" and casts 10 units with no layer mask. A miss
		// leaves aHit.transform null, which the check below skips.
		foreach( Camera c in Camera.allCameras )
		{
			if( c.name == "GUI Camera" )
			{
				Ray aRay = c.ScreenPointToRay( position );
				RaycastHit aHit = new RaycastHit();
				Physics.Raycast( aRay, out aHit, 10 );
				if( aHit.transform )
				{
					GameObject hitObject = aHit.transform.gameObject;
           			switch( hitObject.name )
					{
           				case "SelectorRed":

						// The body is resized after the drag so it follows the selector's new
						// position, and the colour is recomputed before it is applied to the car.
						pointerDrag( c, hitObject, position );

						float rWidth = Mathf.Abs( bodyRed.transform.localPosition.x - selectorRed.transform.localPosition.x );
						bodyRed.transform.localScale = new Vector3( (rWidth*1.85f), bodyRed.transform.localScale.y, bodyRed.transform.localScale.z );	

						calculateColor();
						setColorInCar();
						break;
           				case "SelectorGreen":

						pointerDrag( c, hitObject, position );

						float gWidth = Mathf.Abs( bodyGreen.transform.localPosition.x - selectorGreen.transform.localPosition.x );
						bodyGreen.transform.localScale = new Vector3( (gWidth*1.85f), bodyGreen.transform.localScale.y, bodyGreen.transform.localScale.z );	
						calculateColor();
						setColorInCar();
						break;
           				case "SelectorBlue":

						pointerDrag( c, hitObject, position );

						float bWidth = Mathf.Abs( bodyBlue.transform.localPosition.x - selectorBlue.transform.localPosition.x );
						bodyBlue.transform.localScale = new Vector3( (bWidth*1.85f), bodyBlue.transform.localScale.y, bodyBlue.transform.localScale.z );	

						calculateColor();
						setColorInCar();
						break;
           				default:
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Saves newColor, the last value computed while dragging, only if the touch ends over a
	/// selector; lifting off elsewhere leaves the saved colour unchanged.
	/// </summary>
	void OnPointerUp( Vector3 position )
	{
		foreach( Camera c in Camera.allCameras )
		{
			if( c.name == "GUI Camera" )
			{
				Ray aRay = c.ScreenPointToRay( position );
				RaycastHit aHit = new RaycastHit();
				Physics.Raycast( aRay, out aHit, 10 );
				if( aHit.transform )
				{
					GameObject hitObject = aHit.transform.gameObject;
           			switch( hitObject.name )
					{
           				case "SelectorRed":
						Configuration.Instance.setPlayerCarColor( newColor );
						break;
           				case "SelectorGreen":
						Configuration.Instance.setPlayerCarColor( newColor );
						break;
           				case "SelectorBlue":
						Configuration.Instance.setPlayerCarColor( newColor );
						break;
           				default:
						break;
					}

				}
			}
		}
	}
	
	void pointerDrag( Camera cam, GameObject go, Vector3 pos )
	{
		// Compares world x against the limits strictly, so a pointer beyond either limit leaves
		// the selector where it is instead of snapping it to the limit; only x changes.
		Vector3 targetPos = cam.ScreenToWorldPoint( pos );
		Vector3 oldPos = go.transform.position;

		if( go.name == "SelectorRed" )
		{
			if( targetPos.x < limitRightRed.transform.position.x )
			{
				if( targetPos.x > limitLeftRed.transform.position.x )
				{
					oldPos.x = targetPos.x;
					go.transform.position = oldPos;
				}
			} 
		}
		
		if( go.name == "SelectorGreen" )
		{
			if( targetPos.x < limitRightGreen.transform.position.x )
			{
				if( targetPos.x > limitLeftGreen.transform.position.x )
				{
					oldPos.x = targetPos.x;
					go.transform.position = oldPos;
				}
			} 
		}
		
		if( go.name == "SelectorBlue" )
		{
			if( targetPos.x < limitRightBlue.transform.position.x )
			{
				if( targetPos.x > limitLeftBlue.transform.position.x )
				{
					oldPos.x = targetPos.x;
					go.transform.position = oldPos;
				}
			} 
		}
	}

	void calculateColor()
	{
		// Widths are left minus right and usually negative, and Abs restores the sign. For
		// example, limits at x -2 and 2 with the selector at 1 give a distance of 3 over a width
		// of -4, so 0.75; the distance is measured in 3D, so any y or z gap also counts.
		float rWidth = ( limitLeftRed.transform.position.x - limitRightRed.transform.position.x );
		float gWidth = ( limitLeftGreen.transform.position.x - limitRightGreen.transform.position.x );
		float bWidth = ( limitLeftBlue.transform.position.x - limitRightBlue.transform.position.x );

		float r = Mathf.Abs( Vector3.Distance( selectorRed.transform.position, limitLeftRed.transform.position )/rWidth );
		float g = Mathf.Abs( Vector3.Distance( selectorGreen.transform.position, limitLeftGreen.transform.position )/gWidth );
		float b = Mathf.Abs( Vector3.Distance( selectorBlue.transform.position, limitLeftBlue.transform.position )/bWidth );
		newColor = new Color( r, g, b );
	}

	void setColorInCar()
	{
		// Looks up the object tagged PlayerCar on every call, so the preview car must carry that
		// tag.
		CarController car = GameObject.FindGameObjectWithTag("PlayerCar").GetComponent<CarController>();
		car.setPlayerColor(  newColor );
	}

	void leerTouch()
	{
		// Only the Moved and Ended phases are handled; a touch that begins or stays still does
		// nothing.
		foreach( Touch touch in Input.touches )
		{
			Vector3 pos = Vector3.zero;
			pos.x = touch.position.x;
			pos.y = touch.position.y;
			if( touch.phase == TouchPhase.Moved ){
				OnPointerHold( pos );
			}else if( touch.phase == TouchPhase.Ended){
				OnPointerUp ( pos );
			}
		}
	}
	#endregion
}
