/*
 * Plays audioClip through NGUITools.PlaySound, at the set volume and pitch, when the NGUI event
 * chosen by trigger arrives, and only while the component is enabled.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a UI button makes it play the specified sound on click.
/// </summary>
[AddComponentMenu("NGUI/Interaction/UIButtonHuPeng")]
public class UIButtonHuPeng : MonoBehaviour
{
    public CMD_SPARROW.EU_WIK_TYPE triggerKey;

    public AudioClip audioClip;
    public Trigger trigger = Trigger.OnClick;
    public float volume = 1f;
    public float pitch = 1f;
    public float tempKey = -1f;
    void Start()
    {
    }

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            // && binds tighter than ||, so a sound plays on hover-in with OnMouseOver or on
            // hover-out with OnMouseOut.
            if (isOver && trigger == Trigger.OnMouseOver ||
                !isOver && trigger == Trigger.OnMouseOut) NGUITools.PlaySound(audioClip, volume, pitch);
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (isPressed && trigger == Trigger.OnPress ||
                !isPressed && trigger == Trigger.OnRelease) NGUITools.PlaySound(audioClip, volume, pitch);
        }
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) NGUITools.PlaySound(audioClip, volume, pitch);
    }

    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    }
}
