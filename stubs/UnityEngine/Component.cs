// Stands in for UnityEngine.Component (Unity engine): a part of a GameObject, with shortcuts to its object.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public Renderer renderer
        {
            get { return gameObject.renderer; }
        }

        public Animation animation
        {
            get { return gameObject.animation; }
        }

        public ParticleSystem particleSystem
        {
            get { return gameObject.GetComponent<ParticleSystem>(); }
        }

        public Camera camera
        {
            get { return gameObject.GetComponent<Camera>(); }
        }
    }
}
