// Stand-in for the Unity engine (not the engine itself): Transform, position/rotation/scale in a parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		internal Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 d = Quaternion.Inverse(rotation) * (position - this.position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		/// <summary>Setting it keeps the world position, as in Unity.</summary>
		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		internal Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		internal int childCount
		{
			get { return children.Count; }
		}

		internal void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, parentValue))
				return;
			GameObject go = gameObject;
			bool was = go.activeInHierarchy;
			Vector3 world = position;
			if (parentValue != null)
				parentValue.children.RemoveAll(c => ReferenceEquals(c, this));
			else
				Engine.roots.RemoveAll(r => ReferenceEquals(r, go));
			parentValue = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			else if (!go.isPrefab)
				Engine.roots.Add(go);
			// Only the world position is restored here, and local rotation and scale stay as they
			// were; Unity's SetParent with worldPositionStays also keeps world rotation and scale.
			if (worldPositionStays)
				position = world;
			Engine.ActiveChanged(go, was);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>The direct child with that name ("a/b" walks down).</summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}
	}
}
