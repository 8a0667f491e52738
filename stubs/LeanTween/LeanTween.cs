// Stands in for LeanTween (Dented Pixel's tweening library): static calls start tweens of an object's
// position, rotation or renderer alpha, and a hidden runner object ("~LeanTween", made on first use and
// again after it was destroyed) advances them each frame in its Update.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static LeanTween mRunner;
    static List<LTDescr> mTweens = new List<LTDescr>();

    /// <summary>
    /// Moves the world position to "to".
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.Move, to, time));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.MoveLocal, to, time));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.MoveLocalZ, new Vector3(to, 0f, 0f), time));
    }

    /// <summary>
    /// Turns the world euler angles to "to", each axis the short way round.
    /// </summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.Rotate, to, time));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.RotateLocal, to, time));
    }

    /// <summary>
    /// Fades the alpha of the object's renderer material colour to "to".
    /// </summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(gameObject, LTDescr.Kind.Alpha, new Vector3(to, 0f, 0f), time));
    }

    static LTDescr Add(LTDescr tween)
    {
        if (mRunner == null)
        {
            // Tweens left from before the runner was destroyed belong to a world that is gone.
            mTweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            mRunner = go.AddComponent<LeanTween>();
        }
        mTweens.Add(tween);
        return tween;
    }

    void Update()
    {
        if (mRunner != this) return;
        float dt = Time.deltaTime;
        // In start order, so of two tweens on one value the later one is applied last.
        for (int i = 0; i < mTweens.Count; i++)
        {
            if (!mTweens[i].Advance(dt))
            {
                mTweens.RemoveAt(i);
                i--;
            }
        }
    }
}
