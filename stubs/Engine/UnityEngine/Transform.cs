// Stand-in for Unity's UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Setting the parent keeps the world position, rotation and scale (Unity's default).</summary>
        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return ReferenceEquals(parentValue, null) ? this : parentValue.root; }
        }

        public int childCount { get { return children.Count; } }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(parentValue, null) ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentValue, null) ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(parentValue, null) ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentValue, null) ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = ReferenceEquals(parentValue, null) ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        /// <summary>
        /// Scales each axis by lossyScale before rotating, so under a rotated parent with
        /// non-uniform scale the result lacks the shear that Unity's full local-to-world matrix
        /// gives.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentValue))
                return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (!ReferenceEquals(parentValue, null))
                parentValue.children.Remove(this);
            parentValue = newParent;
            if (!ReferenceEquals(newParent, null))
                newParent.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = ReferenceEquals(newParent, null) ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            Engine.HierarchyActivationChanged(gameObject, wasActive);
        }

        /// <summary>The index-th child; a placeholder makes blank children on demand.</summary>
        public Transform GetChild(int index)
        {
            // Any other object with too high an index gets the list's ArgumentOutOfRangeException,
            // where Unity throws its own out-of-bounds exception.
            while (gameObject.isPlaceholder && index >= children.Count)
                Placeholders.Create("Child", this);
            return children[index];
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public IEnumerator GetEnumerator()
        {
            // A copy is enumerated, so children reparented during a foreach are all still visited;
            // Unity walks the live children, and detaching them mid-loop skips some.
            return children.ToArray().GetEnumerator();
        }
    }
}
