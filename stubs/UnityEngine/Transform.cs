// Stand-in for UnityEngine.Transform and RectTransform: a hierarchy where children move and scale
// with their parent (rotation is kept but does not turn children), sibling order, world corners.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal List<Transform> children = new();
		Vector3 _localPosition, _localScale = new Vector3(1, 1, 1);
		Quaternion _localRotation = new Quaternion(0, 0, 0, 1);

		internal Transform() { }

		internal Transform Root => _parent == null ? this : _parent.Root;

		public Transform parent
		{
			get => _parent;
			set => SetParent(value);
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == _parent) return;
			for (var t = p; t != null; t = t._parent) if (t == this) return;
			var pos = position;
			var scale = lossyScale;
			var rot = rotation;
			Detach();
			Attach(p);
			if (worldPositionStays)
			{
				position = pos;
				var ps = p == null ? new Vector3(1, 1, 1) : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x, _localScale.x), Div(scale.y, ps.y, _localScale.y), Div(scale.z, ps.z, _localScale.z));
				rotation = rot;
			}
			Engine.Sync(gameObject);
		}

		static float Div(float a, float b, float otherwise) => b == 0 ? otherwise : a / b;

		internal void Detach()
		{
			_parent?.children.Remove(this);
			_parent = null;
		}

		internal void Attach(Transform p)
		{
			_parent = p;
			p?.children.Add(this);
		}

		internal void CopyLocal(Transform s)
		{
			_localPosition = s._localPosition;
			_localScale = s._localScale;
			_localRotation = s._localRotation;
		}

		/// <summary>Puts a RectTransform in this one's place, keeping parent, children and local values.</summary>
		internal RectTransform ToRect()
		{
			if (this is RectTransform r) return r;
			r = new RectTransform { gameObject = gameObject, _parent = _parent, children = children };
			r.CopyLocal(this);
			if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = r;
			foreach (var c in children) c._parent = r;
			gameObject.components[0] = r;
			destroyed = true;
			return r;
		}

		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }
		public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }

		/// <summary>
		/// Multiplies scales axis by axis; Unity's lossyScale also takes rotation into account.
		/// </summary>
		public Vector3 lossyScale => _parent == null ? _localScale : Mul(_parent.lossyScale, _localScale);

		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.position + Mul(_parent.lossyScale, _localPosition);
			set
			{
				if (_parent == null)
				{
					_localPosition = value;
					return;
				}
				var d = value - _parent.position;
				var s = _parent.lossyScale;
				_localPosition = new Vector3(Div(d.x, s.x, 0), Div(d.y, s.y, 0), Div(d.z, s.z, 0));
			}
		}

		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : Mul(_parent.rotation, _localRotation);
			set
			{
				var p = _parent == null ? new Quaternion(0, 0, 0, 1) : _parent.rotation;
				_localRotation = Mul(new Quaternion(-p.x, -p.y, -p.z, p.w), value);
			}
		}

		static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		/// <summary>Turns the forward axis towards the point, with up as close to worldUp as it can be.</summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, whereas Unity reorders it among the scene
			// roots.
			if (_parent == null) return;
			var list = _parent.children;
			list.Remove(this);
			list.Insert(Math.Clamp(index, 0, list.Count), this);
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		internal RectTransform() { }

		/// <summary>Bottom-left, top-left, top-right, bottom-right, centred on the position.</summary>
		public void GetWorldCorners(Vector3[] corners)
		{
			var p = position;
			var s = lossyScale;
			float w = sizeDelta.x * s.x / 2, h = sizeDelta.y * s.y / 2;
			corners[0] = new Vector3(p.x - w, p.y - h, p.z);
			corners[1] = new Vector3(p.x - w, p.y + h, p.z);
			corners[2] = new Vector3(p.x + w, p.y + h, p.z);
			corners[3] = new Vector3(p.x + w, p.y - h, p.z);
		}
	}
}
