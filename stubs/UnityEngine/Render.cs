// Stands in for Unity's UnityEngine: sprites, meshes and audio, as blank placeholders that carry sizes and names.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get; }

        // A blank sprite of that size, pivot in its centre.
        public Sprite(float width, float height)
        {
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0.0f));
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        // The sprite's bounds in world space.
        public Bounds bounds
        {
            get
            {
                Bounds local = sprite != null ? sprite.bounds : new Bounds();
                Vector3 min = Vector3.one * Mathf.Infinity;
                Vector3 max = Vector3.one * -Mathf.Infinity;

                for(int corner = 0; corner < 8; corner++)
                {
                    Vector3 point = transform.TransformPoint(new Vector3(
                        (corner & 1) == 0 ? local.min.x : local.max.x,
                        (corner & 2) == 0 ? local.min.y : local.max.y,
                        (corner & 4) == 0 ? local.min.z : local.max.z));
                    min = Vector3.Min(min, point);
                    max = Vector3.Max(max, point);
                }

                return new Bounds((min + max) / 2.0f, max - min);
            }
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Material : Object
    {
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class AudioClip : Object
    {
    }

    // Records what it plays; the host stops it once the sound is out.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
