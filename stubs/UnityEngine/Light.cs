// Stands in for UnityEngine.Light (Unity engine): a light's settings, kept (nothing is lit).
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;

        public float shadowStrength { get; set; } = 1f;
    }
}
