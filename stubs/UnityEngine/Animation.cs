// Stands in for UnityEngine.Animation (Unity engine): plays named clips (nothing moves). A name with no clip
// added gets a blank one of 1 s, as missing art is blank. Play and CrossFade stop the other clips of the same
// layer; isPlaying holds while a clip is within its length (a looping one until stopped).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states)
                {
                    if (s.IsPlaying)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            State(newName).clip = clip;
        }

        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            foreach (AnimationState other in states)
            {
                if (other.layer == s.layer)
                {
                    other.playing = false;
                }
            }
            s.playing = true;
            s.startTime = Time.time;
            return true;
        }

        // The fade itself is not shown: the clip starts at once.
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.playing = false;
            }
        }

        AnimationState Find(string name)
        {
            return states.Find(s => s.name == name);
        }

        AnimationState State(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                states.Add(s);
            }
            return s;
        }
    }
}
