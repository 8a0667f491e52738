// Stands in for NGUI's TweenPosition: moves its object's localPosition from "from" to "to".
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // The last sample lands exactly on the target.
        transform.localPosition = (factor >= 1f) ? to : from * (1f - factor) + to * factor;
    }
}
