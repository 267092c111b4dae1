// Stand-in for Unity's UnityEngine physics (Physics.Raycast, colliders, layers): box colliders and what the player points at.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics
    {
        internal static GameObject pointed;
        internal static Vector3 pointedPoint;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// Hits what the player points at (Engine.PointAt) when its layer is in the mask and it has an enabled collider;
        /// otherwise the nearest enabled box collider (axis aligned, in world space) on an active object of a masked layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (pointed && pointed.activeInHierarchy && (layerMask & (1 << pointed.layer)) != 0)
            {
                Collider collider = pointed.GetComponent<Collider>();
                if (collider != null && collider.enabled)
                {
                    hitInfo.collider = collider;
                    hitInfo.point = pointedPoint;
                    hitInfo.distance = Vector3.Distance(ray.origin, pointedPoint);
                    return true;
                }
            }
            float best = maxDistance;
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    float distance;
                    if (box.enabled && HitsBox(ray, box, out distance) && distance <= best)
                    {
                        best = distance;
                        hitInfo.collider = box;
                        hitInfo.point = ray.origin + ray.direction * distance;
                        hitInfo.distance = distance;
                    }
                }
            }
            return hitInfo.collider != null;
        }

        private static bool HitsBox(Ray ray, BoxCollider box, out float distance)
        {
            // The box is treated as axis aligned in world space: its centre follows the transform,
            // but its extents ignore the rotation. A rotated BoxCollider in Unity turns with its
            // object.
            Vector3 center = box.transform.TransformPoint(box.center);
            Vector3 half = Vector3.Scale(box.transform.lossyScale, box.size) / 2f;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { center.x - Math.Abs(half.x), center.y - Math.Abs(half.y), center.z - Math.Abs(half.z) };
            float[] max = { center.x + Math.Abs(half.x), center.y + Math.Abs(half.y), center.z + Math.Abs(half.z) };
            // With near starting at 0, a ray whose origin is inside the box hits it at distance 0.
            // Unity's raycasts do not detect colliders that contain the ray's origin.
            float near = 0f, far = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            distance = near;
            return true;
        }
    }

    public struct LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Unity's built-in layers keep their numbers; the project's own get the next free number on first use.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added as a new layer here, where Unity would return -1 for a
            // layer not set up in the project.
            int index = layers.IndexOf(layerName);
            if (index >= 0)
                return index;
            if (layers.Count >= 32 || string.IsNullOrEmpty(layerName))
                return -1;
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }
}
