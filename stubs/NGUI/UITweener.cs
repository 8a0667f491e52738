// Stands in for NGUI's UITweener: the base of the Tween* components. While enabled it advances its
// factor from 0 to 1 over duration seconds (Time.deltaTime each frame), samples it through OnUpdate,
// and on the last frame samples exactly 1 and disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float mFactor;

    void Update()
    {
        mFactor += (duration > 0f) ? Time.deltaTime / duration : 1f;
        if (mFactor >= 1f)
        {
            mFactor = 1f;
            Sample(1f, true);
            enabled = false;
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>
    /// Applies the tween at the given factor (clamped to 0..1).
    /// </summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// Gets or adds the tween of type T on go and starts it again from factor 0 over the duration.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }
}
