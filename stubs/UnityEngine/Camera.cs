// Stand-in for the Unity engine's cameras and physics: projections over the Screen (pixels, origin bottom
// left, z = depth along the view), rays, and Physics.Raycast against mesh and sphere colliders.
// Nothing is drawn: Render() does nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        /// <summary>
        /// Fixed at 60 degrees here; Unity's Camera has a settable fieldOfView, which defaults to
        /// 60.
        /// </summary>
        private const float FieldOfView = 60f;

        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f);
        public bool isOrthoGraphic;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                GameObject tagged = EngineLoop.Objects.FirstOrDefault(o => o.tag == "MainCamera" && o.GetComponent<Camera>() != null);
                return tagged == null ? null : tagged.GetComponent<Camera>();
            }
        }

        public float pixelHeight
        {
            get { return Screen.height; }
        }

        /// <summary>
        /// Draws nothing here, not even into targetTexture; Unity's Render draws the camera's view
        /// at once.
        /// </summary>
        public void Render()
        {
        }

        private static float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // Half the view's height at distance 1 (perspective) or in world units (orthographic).
        private float HalfHeight(float depth)
        {
            return isOrthoGraphic ? orthographicSize : depth * (float)Math.Tan(FieldOfView * Math.PI / 360.0);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            float depth = Vector3.Dot(offset, transform.forward);
            float halfHeight = HalfHeight(depth);
            float sx = Vector3.Dot(offset, transform.right) / (halfHeight * Aspect);
            float sy = Vector3.Dot(offset, transform.up) / halfHeight;
            return new Vector3((sx + 1) * 0.5f * Screen.width, (sy + 1) * 0.5f * Screen.height, depth);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            float sx = position.x / Screen.width * 2 - 1;
            float sy = position.y / Screen.height * 2 - 1;
            return transform.position + transform.forward * position.z + transform.right * (sx * halfHeight * Aspect) + transform.up * (sy * halfHeight);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (isOrthoGraphic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
            }
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        // The distance along the ray to this collider, or -1 when the ray misses it.
        internal virtual float Intersect(Ray ray)
        {
            return -1;
        }
    }

    public class SphereCollider : Collider
    {
        internal override float Intersect(Ray ray)
        {
            Vector3 scale = transform.localScale;
            // Radius is 0.5 times the largest localScale axis, centred on the transform; Unity's
            // SphereCollider has a settable radius and center and uses the world scale.
            float radius = 0.5f * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 toCentre = transform.position - ray.origin;
            float along = Vector3.Dot(toCentre, ray.direction);
            float squared = Vector3.Dot(toCentre, toCentre) - along * along;
            if (squared > radius * radius)
            {
                return -1;
            }
            float distance = along - (float)Math.Sqrt(radius * radius - squared);
            return distance >= 0 ? distance : -1;
        }
    }

    /// <summary>
    /// Inherits the -1 of Collider.Intersect, so rays never hit it here, unlike Unity.
    /// </summary>
    public class CapsuleCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override float Intersect(Ray ray)
        {
            if (sharedMesh == null)
            {
                return -1;
            }
            Vector3[] vertices = sharedMesh.vertices;
            int[] triangles = sharedMesh.triangles;
            float nearest = -1;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                float distance = IntersectTriangle(ray, World(vertices[triangles[i]]), World(vertices[triangles[i + 1]]), World(vertices[triangles[i + 2]]));
                if (distance >= 0 && (nearest < 0 || distance < nearest))
                {
                    nearest = distance;
                }
            }
            return nearest;
        }

        private Vector3 World(Vector3 local)
        {
            // Only position and localScale apply here; Unity places mesh collider vertices by the
            // full transform, rotation included.
            Vector3 scale = transform.localScale;
            return transform.position + new Vector3(local.x * scale.x, local.y * scale.y, local.z * scale.z);
        }

        private static float IntersectTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 edge1 = b - a;
            Vector3 edge2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, edge2);
            float determinant = Vector3.Dot(edge1, p);
            // The absolute value lets rays hit either face; Unity reports no back-face hits on
            // mesh colliders by default.
            if (Math.Abs(determinant) < 1e-8f)
            {
                return -1;
            }
            Vector3 t = ray.origin - a;
            float u = Vector3.Dot(t, p) / determinant;
            if (u < 0 || u > 1)
            {
                return -1;
            }
            Vector3 q = Vector3.Cross(t, edge1);
            float v = Vector3.Dot(ray.direction, q) / determinant;
            if (v < 0 || u + v > 1)
            {
                return -1;
            }
            float distance = Vector3.Dot(edge2, q) / determinant;
            return distance >= 0 ? distance : -1;
        }
    }

    public static class Physics
    {
        // The nearest hit among the colliders of the scene.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = -1;
            foreach (GameObject obj in EngineLoop.Objects.ToList())
            {
                foreach (Collider collider in obj.components.OfType<Collider>())
                {
                    float distance = collider.destroyed ? -1 : collider.Intersect(ray);
                    if (distance >= 0 && (nearest < 0 || distance < nearest))
                    {
                        nearest = distance;
                        hitInfo.collider = collider;
                    }
                }
            }
            if (nearest < 0)
            {
                return false;
            }
            hitInfo.distance = nearest;
            hitInfo.point = ray.origin + ray.direction * nearest;
            return true;
        }
    }
}
