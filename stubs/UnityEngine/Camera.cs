// Stand-in for UnityEngine.Camera: an orthographic camera on a fixed 1280 x 720 screen. With no
// camera tagged MainCamera in the scene, conversions use the same view from (0, 0, -10).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 3.6f;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        static float Size(Camera c) => c == null ? 3.6f : c.orthographicSize;
        static Vector3 Eye(Camera c) => c == null ? new Vector3(0, 0, -10) : c.transform.position;
        static float UnitsPerPixel(Camera c) => Size(c) * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) => ScreenToWorld(this, p);
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorld(this, new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorld(this, new Vector3(p.x, p.y, nearClipPlane)), transform.forward);

        /// <summary>A screen point (pixels, z = distance from the camera) in world space.</summary>
        public static Vector3 ScreenToWorld(Camera c, Vector3 p)
        {
            Vector3 eye = Eye(c);
            float u = UnitsPerPixel(c);
            return new Vector3(eye.x + (p.x - Screen.width / 2f) * u, eye.y + (p.y - Screen.height / 2f) * u, eye.z + p.z);
        }

        /// <summary>A world point in screen pixels (z = distance from the camera).</summary>
        public static Vector3 WorldToScreen(Camera c, Vector3 p)
        {
            Vector3 eye = Eye(c);
            float u = UnitsPerPixel(c);
            return new Vector3((p.x - eye.x) / u + Screen.width / 2f, (p.y - eye.y) / u + Screen.height / 2f, p.z - eye.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
}
