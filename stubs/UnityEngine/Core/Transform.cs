// Stand-in for the Unity engine: Transform (hierarchy, local and world position/rotation/scale) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public partial class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_pos;
		internal Quaternion m_rot = Quaternion.identity;
		internal Vector3 m_scale = Vector3.one;

		internal Transform() { }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float C(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }

		public virtual Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
		public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { m_rot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_rot : m_parent.rotation * m_rot; }
			set { m_rot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? m_scale : Mul(m_parent.lossyScale, m_scale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.identity;
				Vector3 o = TransformPoint(Vector3.zero), x = TransformPoint(Vector3.right) - o, y = TransformPoint(Vector3.up) - o, z = TransformPoint(Vector3.forward) - o;
				for (int r = 0; r < 3; r++) { m[r, 0] = C(x, r); m[r, 1] = C(y, r); m[r, 2] = C(z, r); m[r, 3] = C(o, r); }
				return m;
			}
		}

		public Vector3 TransformPoint(Vector3 p) { var l = m_rot * Mul(m_scale, p) + localPosition; return m_parent == null ? l : m_parent.TransformPoint(l); }
		public Vector3 InverseTransformPoint(Vector3 p) { if (m_parent != null) p = m_parent.InverseTransformPoint(p); return Div(Quaternion.Inverse(m_rot) * (p - localPosition), m_scale); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_rot = m_rot * q; else rotation = q * rotation;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public int GetChildCount() { return m_children.Count; }
		public Transform GetChild(int index) { return m_children[index]; }
		public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t.m_parent) if (t == parent) return true; return false; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.m_children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent) return;
			Vector3 p = position, s = lossyScale; Quaternion r = rotation;
			Link(parent);
			if (worldPositionStays) { position = p; rotation = r; m_scale = m_parent == null ? s : Div(s, m_parent.lossyScale); }
			Host.Relinked(gameObject);
		}
		internal void Link(Transform parent)
		{
			m_parent?.m_children.Remove(this);
			m_parent = parent;
			parent?.m_children.Add(this);
		}

		/// <summary>
		/// A root always reports sibling index 0 and ignores SetSiblingIndex here, while Unity
		/// keeps an order among the root objects of a scene.
		/// </summary>
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			var l = m_parent.m_children;
			l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// Replaces this plain Transform by a RectTransform at the same place in the hierarchy.
		internal RectTransform ToRect()
		{
			var go = gameObject;
			var rt = new RectTransform { m_pos = m_pos, m_rot = m_rot, m_scale = m_scale };
			go.components[go.components.IndexOf(this)] = rt;
			rt.m_gameObject = go; go.m_transform = rt;
			if (m_parent != null) { m_parent.m_children[m_parent.m_children.IndexOf(this)] = rt; rt.m_parent = m_parent; }
			foreach (var c in m_children) { c.m_parent = rt; rt.m_children.Add(c); }
			rt.localPosition = m_pos;
			destroyed = true;
			return rt;
		}
	}

	public partial class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f), m_anchored, m_sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
		public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
		public Vector2 anchoredPosition { get { return m_anchored; } set { m_anchored = value; } }
		public Vector3 anchoredPosition3D { get { return new Vector3(m_anchored.x, m_anchored.y, m_pos.z); } set { m_anchored = new Vector2(value.x, value.y); m_pos.z = value.z; } }

		Vector2 ParentSize { get { return m_parent is RectTransform p ? p.Size : Vector2.zero; } }
		Vector2 Size { get { var ps = ParentSize; return new Vector2(ps.x * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x, ps.y * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y); } }
		// Where anchoredPosition is measured from, in the parent's local space.
		Vector2 AnchorRef
		{
			get
			{
				if (!(m_parent is RectTransform p)) return Vector2.zero;
				var ps = p.Size;
				float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x, ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
				return new Vector2(ps.x * (ax - p.m_pivot.x), ps.y * (ay - p.m_pivot.y));
			}
		}
		public override Vector3 localPosition
		{
			get { var a = AnchorRef; return new Vector3(a.x + m_anchored.x, a.y + m_anchored.y, m_pos.z); }
			set { var a = AnchorRef; m_anchored = new Vector2(value.x - a.x, value.y - a.y); m_pos.z = value.z; }
		}
		public Rect rect { get { var s = Size; return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y); } }
		public Vector2 offsetMin
		{
			get { return new Vector2(m_anchored.x - m_sizeDelta.x * m_pivot.x, m_anchored.y - m_sizeDelta.y * m_pivot.y); }
			set
			{
				var o = value - offsetMin;
				m_sizeDelta -= o;
				m_anchored += new Vector2(o.x * (1f - m_pivot.x), o.y * (1f - m_pivot.y));
			}
		}
		public Vector2 offsetMax
		{
			get { return new Vector2(m_anchored.x + m_sizeDelta.x * (1f - m_pivot.x), m_anchored.y + m_sizeDelta.y * (1f - m_pivot.y)); }
			set
			{
				var o = value - offsetMax;
				m_sizeDelta += o;
				m_anchored += new Vector2(o.x * m_pivot.x, o.y * m_pivot.y);
			}
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var ps = ParentSize;
			if (axis == Axis.Horizontal) m_sizeDelta.x = size - ps.x * (m_anchorMax.x - m_anchorMin.x);
			else m_sizeDelta.y = size - ps.y * (m_anchorMax.y - m_anchorMin.y);
		}
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			var r = rect;
			fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
			fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
			fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
			fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
		}
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}
	}
}
