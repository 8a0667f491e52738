// Stands in for UnityEngine.Camera (Unity engine): its settings are kept (nothing is drawn), and
// ScreenToWorldPoint maps a screen point through its pose, orthographic or perspective.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public RenderTexture targetTexture { get; set; }

        // x, y in pixels from the bottom left of the screen (or of the target texture), z the distance in front.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float halfWidth = halfHeight * w / h;
            Vector3 local = new Vector3((position.x / w * 2f - 1f) * halfWidth, (position.y / h * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
