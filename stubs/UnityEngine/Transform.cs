// Stand-in for the engine (UnityEngine): the transform hierarchy, local values and world space through every parent.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		private Quaternion local = Quaternion.identity;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			// Keeps local position, rotation and scale, so the world pose moves with the new
			// parent; Unity's parent setter keeps the world pose instead.
			set {
				if(parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if(value != null) {
					value.children.Add(this);
				}
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		// 渡された回転は正規化する（全て0なら単位回転）
		public Quaternion localRotation {
			get { return local; }
			set {
				System.Numerics.Quaternion q = value.numerics;
				local = q == default(System.Numerics.Quaternion) ? Quaternion.identity : Quaternion.From(System.Numerics.Quaternion.Normalize(q));
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent == null ? local : parent.rotation * local; }
			set { localRotation = parent == null ? value : Quaternion.From(System.Numerics.Quaternion.Inverse(parent.rotation.numerics)) * value; }
		}

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPosition + local * Vector3.From(localScale.numerics * point.numerics);
			return parent == null ? p : parent.TransformPoint(p);
		}

		private Vector3 InverseTransformPoint(Vector3 point) {
			if(parent != null) {
				point = parent.InverseTransformPoint(point);
			}
			Vector3 p = Quaternion.From(System.Numerics.Quaternion.Inverse(local.numerics)) * (point - localPosition);
			return Vector3.From(p.numerics / localScale.numerics);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
