// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, with parent transforms
// applied (translation, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScl : Vector3.Scale (parentTransform.lossyScale, localScl); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint (localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Transform parent { get { return parentTransform; } set { SetParent (value, true); } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public void SetParent (Transform newParent, bool worldPositionStays = true)
		{
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			if (parentTransform != null)
				parentTransform.children.Remove (this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add (this);
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				localScale = newParent == null ? worldScale : Divide (worldScale, newParent.lossyScale);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children [index]; }

		/// <summary>Finds a child by name or by a path such as "A/B", inactive children included.</summary>
		public Transform FindChild (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.Find (c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator () { return new List<Transform> (children).GetEnumerator (); }

		public void Translate (Vector3 translation) { position += rotation * translation; }

		public Vector3 TransformPoint (Vector3 point) { return position + rotation * Vector3.Scale (lossyScale, point); }

		public Vector3 InverseTransformPoint (Vector3 point)
		{
			return Divide (Quaternion.Inverse (rotation) * (point - position), lossyScale);
		}

		static Vector3 Divide (Vector3 a, Vector3 b)
		{
			return new Vector3 (b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	/// <summary>
	/// RectTransform adds nothing to Transform in this stub, whereas Unity's has anchors, a pivot
	/// and a size.
	/// </summary>
	public class RectTransform : Transform { }
}
