// Stand-in for Unity 4's engine components and assets (UnityEngine): renderers, materials, textures, colliders, rigidbodies, cameras, physics raycasts.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Returns a new shader for any name, where Unity's Shader.Find returns null when no shader
        /// of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; name = source.name;
        }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    // Keeps the bytes it loaded; width and height come from a PNG header.
    public class Texture2D : Texture
    {
        byte[] m_Bytes = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Only PNG data is recognised: anything else returns false and keeps the old size, where
        /// Unity also loads JPG images.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            m_Bytes = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gives back the bytes last loaded (empty if none) rather than encoding the texture's
        /// pixels as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() { return m_Bytes; }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[0];
        bool m_Instanced;

        // Reading materials makes instance copies of the shared materials once, as Unity does.
        public Material[] materials
        {
            get
            {
                if (!m_Instanced) { m_Materials = m_Materials.Select(m => m == null ? null : new Material(m)).ToArray(); m_Instanced = true; }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
        }
        public Material material
        {
            get { Material[] all = materials; return all.Length > 0 ? all[0] : null; }
            set { SetFirst(value); m_Instanced = true; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { SetFirst(value); } }
        void SetFirst(Material m)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
    }

    // A box at its transform: the ray is tested in the box's own space.
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tMin = 0, tMax = float.MaxValue;
            for (int i = 0; i < 3; ++i)
            {
                float lo = center[i] - size[i] / 2, hi = center[i] + size[i] / 2;
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo || o[i] > hi) return false; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            Vector3 point = transform.TransformPoint(o + d * tMin);
            float dist = Vector3.Distance(ray.origin, point);
            if (dist > distance) return false;
            hitInfo.point = point;
            hitInfo.distance = dist;
            hitInfo.collider = this;
            return true;
        }
    }

    // Keeps velocities; forces add to them and nothing moves by itself.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        /// <summary>
        /// Unity's default force mode scales the force by the fixed time step and the physics step
        /// then moves the body; here the whole force over mass goes into velocity at once and
        /// nothing integrates it.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force / mass; }
        public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
        /// <summary>
        /// Unity turns torque into angular velocity through the body's inertia tensor, not its
        /// mass.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque) { angularVelocity += transform.rotation * torque / mass; }
    }

    public static class Physics
    {
        // The nearest hit among the enabled colliders of active objects.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Engine.All<Collider>())
            {
                RaycastHit hit;
                if (c.enabled && c.gameObject.activeInHierarchy && c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        public static Camera main { get { return Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera"); } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float nx = 2 * position.x / Screen.width - 1, ny = 2 * position.y / Screen.height - 1;
            if (orthographic)
            {
                Vector3 origin = transform.position + transform.right * (nx * orthographicSize * aspect) + transform.up * (ny * orthographicSize) + transform.forward * nearClipPlane;
                return new Ray(origin, transform.forward);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = transform.rotation * new Vector3(nx * tan * aspect, ny * tan, 1);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
