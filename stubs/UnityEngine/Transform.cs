// Plain stand-in of the Unity 4 scripting API: Transform (hierarchy, local and world placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		// Setting the parent keeps the world position, rotation and scale, as Unity 4 does.
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		internal void SetParent(Transform p, bool keepWorld)
		{
			if (ReferenceEquals(p, m_parent)) return;
			for (Transform a = p; (object)a != null; a = a.m_parent)
				if (ReferenceEquals(a, this)) { Debug.LogError("Cannot make '" + name + "' a child of its own descendant."); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if ((object)p != null) p.m_children.Add(this);
			if (keepWorld)
			{
				position = pos;
				rotation = rot;
				m_localScale = (object)p == null ? scale : Divide(scale, p.lossyScale);
			}
			m_go.RefreshActive();
		}

		public Transform root { get { Transform t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; (object)t != null; t = t.m_parent) if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform c in m_children.ToArray()) c.SetParent(null, true);
		}

		// A child by name, or by a "a/b" path below this one; inactive children too.
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				for (int i = 0; i < cur.m_children.Count; i++)
					if (cur.m_children[i].m_go.name == part) { next = cur.m_children[i]; break; }
				if ((object)next == null) return null;
				cur = next;
			}
			return cur;
		}

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// ---- placement ----
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Scales are multiplied axis by axis and rotation is ignored. Unity derives lossyScale
		/// from the whole world matrix, so the two differ under a rotated parent with non-uniform
		/// scale. For a child turned 90 degrees about z under a parent scaled (2, 1, 1), this gives
		/// (2, 1, 1), while Unity gives about (1, 2, 1).
		/// </summary>
		public Vector3 lossyScale { get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
			return (object)m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if ((object)m_parent != null) point = m_parent.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(m_localRotation) * (point - m_localPosition), m_localScale);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		// ---- moving ----
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position = relativeTo == Space.World ? position + translation : position + TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self) { ApplyRotation(Quaternion.Euler(eulerAngles), relativeTo); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { ApplyRotation(Quaternion.Euler(xAngle, yAngle, zAngle), relativeTo); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo); }

		void ApplyRotation(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.x != 0 || d.y != 0 || d.z != 0) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
