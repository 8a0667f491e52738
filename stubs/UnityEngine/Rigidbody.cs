// Stands in for UnityEngine.Rigidbody (Unity engine): no physics runs; the settings are kept, and each force
// added changes velocity as one physics step (0.02 s) of a 1 kg body would.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        const float Step = 0.02f;

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force)
        {
            velocity += force * Step;
        }

        // The point would add a turn as well; only the push is kept.
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            velocity += force * Step;
        }
    }
}
