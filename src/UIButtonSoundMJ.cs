/*
 * Plays audioClip at the set volume and pitch when NGUI sends the hover, press or click message
 * that matches trigger; a click plays the sound whatever trigger or enabled hold, and Key is read
 * by other components such as UIGameReady.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/UIButtonSoundMJ")]
public class UIButtonSoundMJ : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    }
    public SetPanelCtr.EU_BTN_KEY Key;
    public AudioClip audioClip;
    public Trigger trigger = Trigger.OnClick;

    public bool isPanel = false;
    public float volume = 1f;
    public float pitch = 1f;

    public int tempKey = -1;

    void Start()
    {

    }

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            // Entering and leaving arrive as one message with a flag, so the flag must agree with
            // the chosen trigger.
            if (isOver && trigger == Trigger.OnMouseOver ||
                !isOver && trigger == Trigger.OnMouseOut)
            {
                NGUITools.PlaySound(audioClip, volume, pitch);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (isPressed && trigger == Trigger.OnPress ||
                !isPressed && trigger == Trigger.OnRelease)
            {
                NGUITools.PlaySound(audioClip, volume, pitch);
            }
        }
    }
    void OnClick()
    {
        NGUITools.PlaySound(audioClip, volume, pitch);
        if (isPanel && enabled && trigger == Trigger.OnClick)
        {
        }
    }

}
