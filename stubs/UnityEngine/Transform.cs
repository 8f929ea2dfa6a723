// Stand-in for Unity's Transform: a world position kept relative to the parent (the parents'
// rotation and scale are not applied), Euler rotation, children in order, FindChild and LookAt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 local, euler;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentT == null ? local : parentT.position + local;
            set => local = parentT == null ? value : value - parentT.position;
        }

        public Vector3 localPosition { get => local; set => local = value; }

        public Transform parent
        {
            get => parentT;
            set
            {
                var world = position;
                if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
                parentT = value;
                if (value != null) value.children.Add(this); else Engine.roots.Add(gameObject);
                position = world;
                Engine.Refresh(gameObject);
            }
        }

        public Quaternion rotation { get => new Quaternion { euler = euler }; set => euler = value.euler; }
        public Vector3 localEulerAngles { get => euler; set => euler = value; }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        /// <summary>
        /// Adds to the stored Euler angles, while Unity's Rotate turns about the object's own axes,
        /// so the two can differ once the object is pitched or rolled.
        /// </summary>
        public void Rotate(float x, float y, float z) => euler += new Vector3(x, y, z);

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            double flat = Math.Sqrt(d.x * d.x + d.z * d.z);
            euler = new Vector3((float)(Math.Atan2(-d.y, flat) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
