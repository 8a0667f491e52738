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

    /// <summary>
    /// Starts a tween of go from where it is now to pos over duration seconds.
    /// </summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return comp;
    }
}
