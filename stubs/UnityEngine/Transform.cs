// Stand-in for the Unity engine's transform hierarchy: local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>The world scale, leaving out the skew that rotated, unevenly scaled parents give.</summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleValue;
                for (Transform p = parentTransform; p != null; p = p.parentTransform)
                    s = new Vector3(s.x * p.localScaleValue.x, s.y * p.localScaleValue.y, s.z * p.localScaleValue.z);
                return s;
            }
        }

        public Transform parent
        {
            // Unity's parent also has a setter that reparents while keeping the world pose; this
            // stub has only the getter, so moving a transform goes through SetParent.
            get { return parentTransform; }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position, rotation and scale, as Unity's SetParent does.</summary>
        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            Attach(parent);
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
            localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            parentTransform = parent;
            if (parent != null)
                parent.children.Add(this);
            else if (!gameObject.isPrefab && !gameObject.destroyed)
                Engine.roots.Add(gameObject);
        }

        static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * localScaleValue.x, point.y * localScaleValue.y, point.z * localScaleValue.z);
            Vector3 local = localPositionValue + localRotationValue * scaled;
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        /// <summary>Turns about the axis, in the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchors' reference point; this stub has no
            // anchors or pivot and uses the local position's x and y.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
