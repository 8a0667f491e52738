// Stands in for NGUI's UIWidget (Tasharen Entertainment): the base of the drawn widgets, keeping their
// colour and alpha. Nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    /// <summary>
    /// The alpha of the widget's colour.
    /// </summary>
    public float alpha
    {
        get
        {
            return color.a;
        }
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }
}
