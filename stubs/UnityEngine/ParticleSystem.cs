// Stands in for UnityEngine.ParticleSystem (Unity engine): no particles are drawn. A system plays from Play for
// its duration (a looping one until Stop), and is alive while it plays and for the particles' lifetime after.
// The "withChildren" forms apply to the systems of the child objects too.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool played;
        bool stopped;
        float startTime;
        float stopTime;

        public float duration { get; set; } = 5f;

        public bool loop { get; set; } = true;

        public float startLifetime { get; set; } = 5f;

        public bool enableEmission { get; set; } = true;

        public bool isPlaying
        {
            get { return played && !stopped && (loop || Time.time < startTime + duration); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.played = true;
                ps.stopped = false;
                ps.startTime = Time.time;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.isPlaying)
                {
                    ps.stopTime = Time.time;
                }
                ps.stopped = true;
            }
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.Alive)
                {
                    return true;
                }
            }
            return false;
        }

        bool Alive
        {
            get
            {
                if (!played)
                {
                    return false;
                }
                if (isPlaying)
                {
                    return true;
                }
                float end = stopped ? stopTime : startTime + duration;
                return Time.time < end + startLifetime;
            }
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
