// Stand-in for Unity's UnityEngine.Physics, Collider, BoxCollider and RaycastHit: rays against BoxCollider boxes, and the mouse messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Size = new Vector3(1f, 1f, 1f);
		internal Vector3 center = new Vector3(0f, 0f, 0f);

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float distance;

		public Collider collider { get { return m_Collider; } }

		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

		public Vector3 point { get; set; }
	}

	public static class Physics
	{
		internal const int DefaultRaycastLayers = ~(1 << 2);

		static GameObject mouseOver;
		static GameObject mousePressed;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit h in Cast(ray, maxDistance, layerMask))
			{
				if (!found || h.distance < hitInfo.distance)
					hitInfo = h;
				found = true;
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray, float.PositiveInfinity);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			return Cast(ray, maxDistance, DefaultRaycastLayers).OrderBy(h => h.distance).ToArray();
		}

		static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
		{
			var result = new List<RaycastHit>();
			Vector3 dir = ray.direction;
			float dirLength = (float)System.Math.Sqrt(dir.x * dir.x + dir.y * dir.y + dir.z * dir.z);
			if (!(dirLength > 0f))
				return result;
			var all = GameObject.all;
			for (int i = 0; i < all.Count; i++)
			{
				GameObject go = all[i];
				if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				// Only BoxCollider components can be hit here, while Unity tests every collider
				// type.
				BoxCollider[] boxes = go.GetComponents<BoxCollider>();
				if (boxes == null || boxes.Length == 0)
					continue;
				Transform t = go.transform;
				Vector3 o = t.InverseTransformPoint(ray.origin);
				Vector3 d = t.InverseTransformPoint(ray.origin + dir) - o;
				foreach (BoxCollider box in boxes)
				{
					if (box == null)
						continue;
					float enter;
					if (!IntersectBox(o, d, box.center, box.size, out enter))
						continue;
					float distance = enter * dirLength;
					if (distance > maxDistance)
						continue;
					var hit = new RaycastHit { m_Collider = box, distance = distance };
					hit.point = ray.origin + dir * enter;
					result.Add(hit);
				}
			}
			return result;
		}

		static bool IntersectBox(Vector3 o, Vector3 d, Vector3 center, Vector3 size, out float enter)
		{
			enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float ca = axis == 0 ? center.x : axis == 1 ? center.y : center.z;
				float half = System.Math.Abs(axis == 0 ? size.x : axis == 1 ? size.y : size.z) * 0.5f;
				float min = ca - half, max = ca + half;
				if (float.IsNaN(oa) || float.IsNaN(da))
					return false;
				if (System.Math.Abs(da) < 1e-12f)
				{
					if (oa < min || oa > max)
						return false;
					continue;
				}
				float t1 = (min - oa) / da, t2 = (max - oa) / da;
				if (t1 > t2)
				{
					float s = t1;
					t1 = t2;
					t2 = s;
				}
				if (t1 > enter)
					enter = t1;
				if (t2 < exit)
					exit = t2;
			}
			return enter <= exit && enter >= 0f;
		}

		/// <summary>
		/// Only OnMouseDown, OnMouseUp and OnMouseExit are sent here, while Unity also sends
		/// OnMouseEnter, OnMouseOver, OnMouseDrag and OnMouseUpAsButton.
		/// </summary>
		internal static void SendMouseMessages()
		{
			GameObject hit = null;
			Camera cam = Camera.main;
			RaycastHit info;
			if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out info, float.PositiveInfinity, DefaultRaycastLayers))
				hit = info.collider.gameObject;

			if (Input.GetMouseButtonDown(0))
			{
				if (hit != null)
				{
					mousePressed = hit;
					hit.SendMessageInternal("OnMouseDown");
				}
			}
			else if (!Input.GetMouseButton(0) && (object)mousePressed != null)
			{
				GameObject pressed = mousePressed;
				mousePressed = null;
				if (pressed != null)
					pressed.SendMessageInternal("OnMouseUp");
			}

			if (!ReferenceEquals(hit, mouseOver))
			{
				GameObject previous = mouseOver;
				mouseOver = hit;
				if (previous != null)
					previous.SendMessageInternal("OnMouseExit");
			}
		}

		internal static void ResetMouse()
		{
			mouseOver = null;
			mousePressed = null;
		}
	}
}
