/*
 * Pulses a sprite's material alpha forever. Alpha drops by the elapsed seconds until it goes below
 * 0, then rises until it goes above 1, so one full cycle takes about two seconds. The direction
 * flips only after the value overshoots, so alpha briefly leaves the 0–1 range.
 */
using UnityEngine;

public class RemoveAdsBlink : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer _sprite;
    private bool _fadingOut;


    void Start () {
        _fadingOut = true;
	}
	
	void Update () {
        Color tmpColor = _sprite.material.color;

        if(_fadingOut)
        {
            tmpColor.a -= Time.deltaTime;
            _sprite.material.color = tmpColor;
            if (tmpColor.a < 0.0f)
            {
                _fadingOut = false;
            }
        }
        else
        {
            tmpColor.a += Time.deltaTime;
            _sprite.material.color = tmpColor;
            if (tmpColor.a > 1.0f)
            {
                _fadingOut = true;
            }
        }

	}
}
