// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent chain, children by name.
// Plain C#, headless. Not Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Keeps world position and rotation but leaves localScale alone, so world scale
                // changes under a scaled parent. Unity keeps world scale as well.
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        /// <summary>
        /// Searches direct children by exact name only. Unity's Find also follows a '/' path.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => !c.gameObject.destroyed && c.name == name);
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
