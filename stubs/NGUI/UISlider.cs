// Stands in for NGUI's UISlider: keeps the slider's value, clamped to 0..1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float rawValue = 1f;

    public float sliderValue
    {
        get
        {
            return rawValue;
        }
        set
        {
            rawValue = Mathf.Clamp01(value);
        }
    }
}
