/*
 * Draws ten pin markers from a bitmask in which bit i drives _pins[i]. setPins shows clear bits
 * with the clear sprite, and setBonusPins shows set bits with the bonus sprite without replacing a
 * marker that is already shown. Each method hides only markers carrying its own sprite, so the two
 * layers can coexist; reset hides them all.
 */
using UnityEngine;
using UnityEngine.UI;


public class PinVisualizer : MonoBehaviour
{
    [SerializeField]
    private Sprite _clearSprite;

    [SerializeField]
    private Sprite _bonusSprite;

    [SerializeField]
    private Image[] _pins = new Image[10];

    public void reset()
    {
        for(int i=0;i<_pins.Length;i++)
        {
            _pins[i].enabled = false;
        }
    }

    public void setPins(int bitmask)
    {
        for(int i=0;i<_pins.Length;i++)
        {
            // Example: bitmask 1 shows markers 1 to 9 with the clear sprite and hides marker 0
            // only if it was showing the clear sprite.
            if ( ( bitmask >> i & 1 ) == 0 )
            {
                _pins[i].enabled = true;
                _pins[i].sprite = _clearSprite;
            }
            else
            {
                if (_pins[i].enabled && _pins[i].sprite == _clearSprite)
                {
                    _pins[i].enabled = false;
                }
            }
        }
    }

    public void setBonusPins(int bitmask)
    {
        for(int i=0;i<_pins.Length;i++)
        {
            if ( ( bitmask >> i & 1 ) == 0 )
            {
                if ( _pins[i].enabled && _pins[i].sprite == _bonusSprite )
                {
                    _pins[i].enabled = false;
                }
            }
            else
            {
                if (_pins[i].enabled == false)
                {
                    _pins[i].enabled = true;
                    _pins[i].sprite = _bonusSprite;
                }
            }
        }
    }
}
