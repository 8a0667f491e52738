// Stands in for NGUI's NGUITools helpers: interface sounds played on one shared AudioSource, and an
// inclusive random integer.
using UnityEngine;

public static class NGUITools
{
    static AudioSource mSource;

    /// <summary>
    /// Plays the clip once on the shared interface AudioSource (made on first use, and again after
    /// it was destroyed) and returns that source; nothing is played for a missing clip or a volume
    /// of 0.01 or less.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
    {
        if (clip == null || volume <= 0.01f)
        {
            return null;
        }
        if (mSource == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            mSource = go.AddComponent<AudioSource>();
        }
        mSource.pitch = pitch;
        mSource.PlayOneShot(clip, volume);
        return mSource;
    }

    /// <summary>
    /// A random integer from min to max, both included.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return Random.Range(min, max + 1);
    }
}
