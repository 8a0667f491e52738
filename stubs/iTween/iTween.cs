// Stands in for iTween (Bob Berkebile's tweening library): each call adds an iTween component to the
// target that runs in its Update over the given time (Time.deltaTime each frame) and removes itself
// when done. A new tween of the same kind on an object stops the one running there.
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind
    {
        Scale,
        Shake,
    }

    static List<iTween> mRunning = new List<iTween>();

    Kind mKind;
    Vector3 mValue;     // Scale: the target scale; Shake: the largest offset on each axis
    float mTime;
    float mRunningTime;
    Vector3 mStart;
    bool mActive;       // false on a copy made by Instantiate, which removes itself
    bool mStarted;

    /// <summary>
    /// Scales the object's localScale to scale over time seconds, easing out.
    /// </summary>
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, scale, time);
    }

    /// <summary>
    /// Shakes the object's position randomly by up to amount on each axis, less and less over time
    /// seconds, and puts it back where it started at the end.
    /// </summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Shake, amount, time);
    }

    static void Launch(GameObject target, Kind kind, Vector3 value, float time)
    {
        mRunning.RemoveAll(t => t == null);
        foreach (iTween old in mRunning.ToArray())
        {
            if (old.gameObject == target && old.mKind == kind)
            {
                // A stopped shake first puts the object back, so the new one starts from rest.
                if (kind == Kind.Shake && old.mStarted) target.transform.position = old.mStart;
                old.Stop();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        tween.mValue = value;
        tween.mTime = time;
        tween.mActive = true;
        mRunning.Add(tween);
    }

    void Start()
    {
        if (!mActive)
        {
            Destroy(this);
            return;
        }
        mStart = (mKind == Kind.Scale) ? transform.localScale : transform.position;
        mStarted = true;
    }

    void Update()
    {
        if (!mActive) return;
        mRunningTime += Time.deltaTime;
        if (mTime <= 0f || mRunningTime >= mTime)
        {
            // The last frame lands exactly on the end value.
            if (mKind == Kind.Scale) transform.localScale = mValue;
            else transform.position = mStart;
            Stop();
            return;
        }

        float percentage = mRunningTime / mTime;
        if (mKind == Kind.Scale)
        {
            // Ease out (exponential).
            float e = 1f - Mathf.Pow(2f, -10f * percentage);
            transform.localScale = mStart + (mValue - mStart) * e;
        }
        else
        {
            float left = 1f - percentage;
            transform.position = mStart + new Vector3(
                Random.Range(-mValue.x, mValue.x) * left,
                Random.Range(-mValue.y, mValue.y) * left,
                Random.Range(-mValue.z, mValue.z) * left);
        }
    }

    void Stop()
    {
        mActive = false;
        mRunning.Remove(this);
        Destroy(this);
    }
}
