/*
 * Scales three bar images along x to show a current, next and maximum level as fractions of the
 * [_minLevel, _maxLevel] range.
 */
using UnityEngine;

public class LevelBar : MonoBehaviour {
	[SerializeField] string _nombre;
	[SerializeField] float _minLevel;
	[SerializeField] float _maxLevel;
	[SerializeField] Transform _imgLevel;
	[SerializeField] Transform _imgNextLevel;
	[SerializeField] Transform _imgMaxLevel;
	[SerializeField] TextMesh _labelNombre;

	void Start () {
		_labelNombre.text = _nombre;
	}

	void Update () {}
	
	public void setLevel( float pCarLevel, float pMaxCarLevel, float pNextLevel){
		// Each value maps to (v-min)/(max-min) without clamping; for example, min 0, max 200 and
		// level 150 give 0.75. Min and max must differ.
		Vector3 escala = new Vector3((pCarLevel-_minLevel)/(_maxLevel-_minLevel), 1.0f, 1.0f);
		_imgLevel.transform.localScale = escala;
		escala.x = (pNextLevel-_minLevel)/(_maxLevel-_minLevel);
		_imgNextLevel.transform.localScale = escala;
		escala.x = (pMaxCarLevel-_minLevel)/(_maxLevel-_minLevel);
		_imgMaxLevel.transform.localScale = escala;
	}
}
