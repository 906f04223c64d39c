/*
 * Exposes a health fraction stored in the material's _Width shader float, clamped to the range 0
 * to 1 when set.
 */
using UnityEngine;

public class LevelBarHealth : MonoBehaviour {
	[SerializeField] Material _healthBar;

	public float health {
		get {
			return _healthBar.GetFloat("_Width");
		}
		set {
			value = Mathf.Clamp01( value);
			_healthBar.SetFloat( "_Width", value);
		}
	}

	void Start () {}

	void Update () {}
}
