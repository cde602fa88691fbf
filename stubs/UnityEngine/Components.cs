// Stand-in for the Unity engine: camera, colliders and raycasts, renderers, meshes, text, audio and particles.
// Nothing is drawn or heard: each component keeps what the scripts set on it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z that fills the screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in PlayerLoop.SceneObjects())
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (camera != null && camera.isActiveAndEnabled && gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// This stub ignores the camera's rotation and treats every camera as orthographic, while
        /// Unity applies the full view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (screen.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                eye.y + (screen.y / Screen.height * 2f - 1f) * orthographicSize,
                eye.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 eye = transform.position;
            return new Vector3(((world.x - eye.x) / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
                ((world.y - eye.y) / orthographicSize + 1f) * 0.5f * Screen.height,
                world.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane)), Vector3.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>A box centred on its transform's position plus center; scale and rotation are not applied.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider that a ray along +z crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject gameObject in PlayerLoop.SceneObjects())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (BoxCollider box in gameObject.components.OfType<BoxCollider>())
                {
                    Vector3 c = box.transform.position + box.center;
                    Vector3 half = box.size * 0.5f;
                    if (!box.enabled || ray.origin.x < c.x - half.x || ray.origin.x > c.x + half.x
                        || ray.origin.y < c.y - half.y || ray.origin.y > c.y + half.y || ray.origin.z > c.z + half.z)
                    {
                        continue;
                    }
                    // A ray starting inside a box hits it at distance 0 in this stub; Unity's
                    // Raycast does not detect colliders containing the ray's origin.
                    float distance = Mathf.Max(0f, c.z - half.z - ray.origin.z);
                    if (!found || distance < hitInfo.distance)
                    {
                        found = true;
                        hitInfo.collider = box;
                        hitInfo.distance = distance;
                        hitInfo.point = ray.origin + ray.direction * distance;
                    }
                }
            }
            return found;
        }
    }

    /// <summary>A 2D box trigger: the player loop sends OnTriggerEnter2D / OnTriggerExit2D when two start or stop overlapping.</summary>
    public class Collider2D : Behaviour
    {
        internal virtual Vector2 boxSize => Vector2.zero;

        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = transform.position;
            Vector2 b = other.transform.position;
            Vector2 reach = (boxSize + other.boxSize) * 0.5f;
            return Mathf.Abs(a.x - b.x) < reach.x && Mathf.Abs(a.y - b.y) < reach.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 boxSize => size;
    }

    public class Material : Object
    {
        public Material(string name = "Material") { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>As in Unity, the arrays are copied in and out, so a caller's buffer can be refilled.</summary>
    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        Vector2[] uvArray = new Vector2[0];

        public Vector3[] vertices
        {
            get => (Vector3[])vertexArray.Clone();
            set => vertexArray = (Vector3[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])uvArray.Clone();
            set => uvArray = (Vector2[])value.Clone();
        }

        /// <summary>
        /// This stub discards the triangles, unlike Unity, which stores them on the submesh.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
        }

        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>
        /// This stub returns the shared mesh itself; Unity's mesh getter gives the filter its own
        /// copy of the shared mesh on first access.
        /// </summary>
        public Mesh mesh
        {
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing; it counts the times it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public int timesPlayed;

        public void Play()
        {
            timesPlayed++;
        }
    }

    /// <summary>Shows nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Emit(int count)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps each exposed parameter's value.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// This stub stores any name and returns true; Unity returns false for a name the mixer
        /// does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}
