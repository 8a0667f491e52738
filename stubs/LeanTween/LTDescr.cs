// Stands in for LeanTween's LTDescr: one running tween and its settings (ease, ping-pong, loop count).
// Its start value is read on its first frame; each leg takes "time" seconds and the tween ends exactly
// on the value its last leg heads for.
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        Move,
        MoveLocal,
        MoveLocalX,
        MoveLocalZ,
        Rotate,
        RotateLocal,
        Alpha,
    }

    GameObject mTarget;
    Kind mKind;
    Vector3 mFrom;
    Vector3 mTo;        // the value asked for
    Vector3 mToPath;    // the value interpolated to (rotations: the short way round from mFrom)
    float mTime;
    float mPassed;
    bool mStarted;
    bool mForward = true;
    bool mPingPong;
    int mLoopCount;     // legs left: 0 or 1 for the last one, below 0 for endless
    LeanTweenType mEase = LeanTweenType.linear;

    internal LTDescr(GameObject target, Kind kind, Vector3 to, float time)
    {
        mTarget = target;
        mKind = kind;
        mTo = to;
        mTime = time;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        mEase = easeType;
        return this;
    }

    /// <summary>
    /// Goes back and forth; endlessly unless a loop count (of legs) is set.
    /// </summary>
    public LTDescr setLoopPingPong()
    {
        mPingPong = true;
        if (mLoopCount == 0) mLoopCount = -1;
        return this;
    }

    /// <summary>
    /// Number of legs to run: each leg restarts from the start value, or with ping-pong turns back.
    /// </summary>
    public LTDescr setLoopCount(int loopCount)
    {
        mLoopCount = loopCount;
        return this;
    }

    /// <summary>
    /// Advances one frame; false once the tween has ended or its object is gone.
    /// </summary>
    internal bool Advance(float dt)
    {
        if (mTarget == null) return false;
        if (!mStarted)
        {
            mStarted = true;
            mFrom = Read();
            mToPath = mTo;
            if (mKind == Kind.Rotate || mKind == Kind.RotateLocal)
            {
                mToPath = new Vector3(ClosestRot(mFrom.x, mTo.x), ClosestRot(mFrom.y, mTo.y), ClosestRot(mFrom.z, mTo.z));
            }
        }

        mPassed += dt;
        bool legDone = mTime <= 0f || mPassed >= mTime;
        if (legDone)
        {
            // The leg ends on its exact end value.
            Write(mForward ? mTo : mFrom);
            if (mLoopCount == 0 || mLoopCount == 1) return false;
            if (mLoopCount > 1) mLoopCount--;
            mPassed = 0f;
            if (mPingPong) mForward = !mForward;
            return true;
        }

        float ratio = mPassed / mTime;
        float e = Ease(mForward ? ratio : 1f - ratio);
        Write(mFrom + (mToPath - mFrom) * e);
        return true;
    }

    float Ease(float t)
    {
        if (mEase == LeanTweenType.easeInOutQuart)
        {
            if (t < 0.5f) return 8f * t * t * t * t;
            float u = 1f - t;
            return 1f - 8f * u * u * u * u;
        }
        return t;
    }

    // The target angle moved by whole turns to lie within half a turn of the start angle.
    static float ClosestRot(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return from + d;
    }

    Vector3 Read()
    {
        Transform t = mTarget.transform;
        switch (mKind)
        {
            case Kind.Move:
                return t.position;
            case Kind.MoveLocal:
                return t.localPosition;
            case Kind.MoveLocalX:
                return new Vector3(t.localPosition.x, 0f, 0f);
            case Kind.MoveLocalZ:
                return new Vector3(t.localPosition.z, 0f, 0f);
            case Kind.Rotate:
                return t.eulerAngles;
            case Kind.RotateLocal:
                return t.localEulerAngles;
            default:
                Renderer r = mTarget.renderer;
                return new Vector3((r != null) ? r.material.color.a : 1f, 0f, 0f);
        }
    }

    void Write(Vector3 v)
    {
        Transform t = mTarget.transform;
        Vector3 p;
        switch (mKind)
        {
            case Kind.Move:
                t.position = v;
                break;
            case Kind.MoveLocal:
                t.localPosition = v;
                break;
            case Kind.MoveLocalX:
                p = t.localPosition;
                p.x = v.x;
                t.localPosition = p;
                break;
            case Kind.MoveLocalZ:
                p = t.localPosition;
                p.z = v.x;
                t.localPosition = p;
                break;
            case Kind.Rotate:
                t.eulerAngles = v;
                break;
            case Kind.RotateLocal:
                t.localEulerAngles = v;
                break;
            default:
                Renderer r = mTarget.renderer;
                if (r != null)
                {
                    Color c = r.material.color;
                    c.a = v.x;
                    r.material.color = c;
                }
                break;
        }
    }
}
