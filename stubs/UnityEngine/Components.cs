// A stand-in for the Unity engine (it can't run here): meshes, materials, renderers, lights,
// cameras, sounds and a plain physics of boxes. Nothing is drawn or played: each keeps what the
// scripts set, and the text renderer prints it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name = "Material") { this.name = name; }

        public void SetFloat(string property, float value) => floats[property] = value;

        public float GetFloat(string property) => floats.TryGetValue(property, out float value) ? value : 0;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }

        internal override string Drawn() => sharedMesh == null ? null : "mesh " + sharedMesh.name;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] materialList = new Material[0];

        /// <summary>Setting takes a copy of the array, as Unity does.</summary>
        public Material[] materials { get => materialList; set => materialList = (Material[])value.Clone(); }

        public Material sharedMaterial { get => materialList.FirstOrDefault(); set => materialList = new[] { value }; }

        public Material material { get => sharedMaterial; set => sharedMaterial = value; }

        internal override string Drawn() => !enabled ? "hidden"
            : materialList.Length == 0 ? null : "materials " + string.Join(", ", materialList.Select(m => m?.name ?? "none"));
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Light : Component
    {
        public Color color = Color.white;
        public float shadowStrength = 1;

        internal override string Drawn() => "light " + color;
    }

    public class AudioSource : Component
    {
        public float pitch = 1;

        internal override string Drawn() => $"sound at pitch {pitch:F2}";
    }

    public static class Screen
    {
        public static int width => 800;
        public static int height => 600;
    }

    /// <summary>Orthographic: orthographicSize is half the screen's height in world units.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        /// <summary>From the screen pixel on the camera's plane, along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 pixel)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            var offset = new Vector3((pixel.x / Screen.width * 2 - 1) * halfWidth, (pixel.y / Screen.height * 2 - 1) * orthographicSize, 0);
            return new Ray(transform.position + transform.rotation * offset, transform.forward);
        }
    }

    /// <summary>No gravity and no collisions: a force changes the velocity, which each fixed step moves by.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>A unit mass pushed for one fixed step.</summary>
        public void AddForce(Vector3 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }
    }

    /// <summary>Every collider is the axis-aligned box returned by Box, or none.</summary>
    public abstract class Collider : Component
    {
        internal abstract Bounds? Box();
    }

    /// <summary>Its mesh's bounds, scaled and moved by its transform.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Bounds? Box()
        {
            if (sharedMesh == null) return null;
            Vector3 scale = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(scale, sharedMesh.bounds.center), Vector3.Scale(scale, sharedMesh.bounds.size));
        }
    }

    /// <summary>The unit cube, scaled and moved by its transform.</summary>
    public class BoxCollider : Collider
    {
        internal override Bounds? Box() => new Bounds(transform.position, transform.lossyScale);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
        public Rigidbody rigidbody;
    }

    public static class Physics
    {
        /// <summary>The nearest collider that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float nearest = float.PositiveInfinity;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                Bounds? box = collider.Box();
                float enter = box == null ? float.NaN : Enter(ray, box.Value);
                if (enter < nearest)
                {
                    nearest = enter;
                    Rigidbody body = collider.GetComponentInParent<Rigidbody>();
                    hit = new RaycastHit { point = ray.origin + ray.direction * enter, rigidbody = body, transform = body != null ? body.transform : collider.transform };
                }
            }
            return hit.transform != null;
        }

        /// <summary>How far along the ray it enters the box; NaN when it misses or starts inside.</summary>
        static float Enter(Ray ray, Bounds box)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] center = { box.center.x, box.center.y, box.center.z };
            float[] half = { Math.Abs(box.size.x) / 2, Math.Abs(box.size.y) / 2, Math.Abs(box.size.z) / 2 };
            float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float low = center[axis] - half[axis], high = center[axis] + half[axis];
                if (Math.Abs(direction[axis]) < 1e-9f)
                {
                    if (origin[axis] < low || origin[axis] > high) return float.NaN;
                    continue;
                }
                float a = (low - origin[axis]) / direction[axis], b = (high - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(a, b));
                leave = Math.Min(leave, Math.Max(a, b));
            }
            return enter <= leave && enter >= 0 ? enter : float.NaN;
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }
}
