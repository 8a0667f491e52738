// Stands in for NGUI's UICheckbox: a toggle that a click flips; each change of state is sent as
// functionName(bool) to eventReceiver (its own object when none is set).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public bool startsChecked = true;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    bool mChecked;
    bool mStarted;

    public bool isChecked
    {
        get
        {
            return mStarted ? mChecked : startsChecked;
        }
        set
        {
            if (!mStarted)
            {
                // Before Start the value only replaces the starting state.
                startsChecked = value;
            }
            else if (mChecked != value)
            {
                mChecked = value;
                GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
                if (!string.IsNullOrEmpty(functionName))
                {
                    receiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    void Start()
    {
        // The starting state is announced once, as a change from its opposite.
        mChecked = !startsChecked;
        mStarted = true;
        isChecked = startsChecked;
    }

    void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
        }
    }
}
