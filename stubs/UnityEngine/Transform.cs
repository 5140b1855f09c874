// Stand-in for Unity's UnityEngine.Transform (the engine is not available here): world position is the parent's plus the local one scaled by the parent's scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        /// <summary>
        /// Unlike Unity, this ignores the parent's rotation: world position is the parent's
        /// position plus the local position scaled by the parent's lossy scale.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set => localPosition = parentTransform == null ? value : Vector3.Scale(value - parentTransform.position, Inverse(parentTransform.lossyScale));
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        private static Vector3 Inverse(Vector3 scale) => new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z);

        /// <summary>
        /// Unlike Unity, where this is the world rotation, it reads and writes the local rotation,
        /// so right, TransformDirection and Translate also ignore parent rotation.
        /// </summary>
        public Quaternion rotation
        {
            get => localRotation;
            set => localRotation = value;
        }

        public Vector3 eulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 right => localRotation * Vector3.right;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 TransformDirection(Vector3 direction) => localRotation * direction;

        public void Translate(Vector3 translation) => position += TransformDirection(translation);

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            Detach();
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            gameObject.Refresh();
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
        }

        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
