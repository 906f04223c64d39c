using UnityEngine;

/// <summary>
/// A toggle button that shows one sprite when on and another when off.
/// </summary>
public class BtnController : MonoBehaviour
{
    [SerializeField]
    private Sprite _spriteOn;
    [SerializeField]
    private Sprite _spriteOff;

    public void changeSprite(bool pValue)
    {
        GetComponent<SpriteRenderer>().sprite = pValue ? _spriteOn : _spriteOff;
    }
}
