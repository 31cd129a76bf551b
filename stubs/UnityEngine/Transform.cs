// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy (parent, ordered children)
// and local/world position, rotation and scale; a RectTransform adds size, anchored position,
// rect and offsets (anchors are taken as the parent's centre).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 lp = Vector3.zero;
		[NonSerialized] Quaternion lr = Quaternion.identity;
		[NonSerialized] Vector3 ls = Vector3.one;

		internal Transform()
		{
		}

		internal virtual void CopyFrom(Transform o)
		{
			lp = o.lp;
			lr = o.lr;
			ls = o.ls;
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p is not null && p.destroyed)
				p = null;
			if (ReferenceEquals(p, parentT))
				return;
			bool was = gameObject.activeInHierarchy;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 wsc = lossyScale;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
			}
			EngineRuntime.ActivationChanged(gameObject, was);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void SetSiblingIndex(int index)
		{
			if (parentT is null)
				return;
			List<Transform> list = parentT.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public Vector3 localPosition
		{
			get { return lp; }
			set { lp = value; }
		}

		public Quaternion localRotation
		{
			get { return lr; }
			set { lr = Fix(value); }
		}

		public Vector3 localScale
		{
			get { return ls; }
			set { ls = value; }
		}

		static Quaternion Fix(Quaternion q)
		{
			return q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f ? Quaternion.identity : q;
		}

		public Vector3 lossyScale
		{
			// Multiplies the scales axis by axis and ignores rotation, whereas Unity derives
			// lossyScale from the world matrix, so the two differ under a rotated parent with
			// uneven scale.
			get { return parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
		}

		/// A point in this transform's local space, in world space.
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = lp + lr * Vector3.Scale(ls, p);
			return parentT is null ? inParent : parentT.TransformPoint(inParent);
		}

		/// A world point, in this transform's local space.
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentT is null ? p : parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (inParent - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		public Vector3 position
		{
			get { return parentT is null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT is null ? lr : parentT.rotation * lr; }
			set { lr = parentT is null ? Fix(value) : Quaternion.Inverse(parentT.rotation) * Fix(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler(value); }
		}

		public void Rotate(Vector3 eulers)
		{
			lr = lr * Quaternion.Euler(eulers);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}
	}

	public sealed class RectTransform : Transform
	{
		[NonSerialized] Vector2 size = Vector2.zero;
		[NonSerialized] Vector2 pv = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		internal override void CopyFrom(Transform o)
		{
			base.CopyFrom(o);
			if (o is RectTransform r)
			{
				size = r.size;
				pv = r.pv;
			}
		}

		public Vector2 sizeDelta
		{
			get { return size; }
			set { size = value; }
		}

		/// Anchors sit at the parent's centre here, so the anchored position is the local x and y.
		public Vector2 anchoredPosition
		{
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect
		{
			get { return new Rect(-pv.x * size.x, -pv.y * size.y, size.x, size.y); }
		}

		public Vector2 offsetMax
		{
			get { Vector2 a = anchoredPosition; return new Vector2(a.x + size.x * (1f - pv.x), a.y + size.y * (1f - pv.y)); }
			set
			{
				Vector2 cur = offsetMax, a = anchoredPosition;
				float dx = value.x - cur.x, dy = value.y - cur.y;
				size = new Vector2(size.x + dx, size.y + dy);
				anchoredPosition = new Vector2(a.x + dx * pv.x, a.y + dy * pv.y);
			}
		}
	}
}
