// Stands in for Unity's UnityEngine: cameras on the screen, and raycasts against box colliders.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public bool orthographic;
        public float orthographicSize = 5.0f;
        public float fieldOfView = 60.0f;
        public int cullingMask = -1;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        // The camera looks along its transform's forward (z) axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            return new Vector3(local.x / (2.0f * halfHeight * aspect) + 0.5f, local.y / (2.0f * halfHeight) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2.0f * halfHeight * aspect, (position.y - 0.5f) * 2.0f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>
        /// Unlike Unity, where the ray starts on the camera's near clip plane, this stub has no
        /// near plane: a perspective ray starts at the camera's position, and an orthographic one
        /// on the plane through it.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 viewport = new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0.0f);
            Vector3 origin = ViewportToWorldPoint(viewport);
            viewport.z = 1.0f;
            return new Ray(origin, ViewportToWorldPoint(viewport) - origin);
        }

        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * Mathf.PI / 360.0f);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The new size takes effect at once and the fullscreen argument is ignored, unlike Unity,
        /// which switches the resolution only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        // The nearest box whose object's layer is in the mask; each box is tested in its own space.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;

            foreach(BoxCollider box in Scene.Components.OfType<BoxCollider>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                Vector3 origin = box.transform.InverseTransformPoint(ray.origin) - box.center;
                Vector3 direction = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - origin;
                // A ray that starts inside a box keeps near at 0 and hits it at distance 0 in this
                // stub, while Unity does not report a collider that the ray starts inside.
                float near = 0.0f;
                float far = nearest;

                for(int axis = 0; axis < 3; axis++)
                {
                    float t0 = (-box.size[axis] / 2.0f - origin[axis]) / direction[axis];
                    float t1 = (box.size[axis] / 2.0f - origin[axis]) / direction[axis];
                    near = System.Math.Max(near, System.Math.Min(t0, t1));
                    far = System.Math.Min(far, System.Math.Max(t0, t1));
                }

                if(near <= far)
                {
                    nearest = near;
                    hitInfo.transform = box.transform;
                }
            }

            return hitInfo.transform != null;
        }
    }
}
