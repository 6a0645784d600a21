// Stand-in for Unity's UnityEngine.Camera: an orthographic camera at its transform, looking along transform.rotation * +z.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float size = 5f;

		internal static Camera rendering;

		public float orthographicSize { get { return size; } set { size = value; } }

		internal float aspect { get { return Screen.height > 0 && Screen.width > 0 ? (float)Screen.width / Screen.height : 1f; } }

		internal Vector3 forward { get { return transform.rotation * new Vector3(0f, 0f, 1f); } }

		public static Camera main
		{
			get
			{
				var all = GameObject.all;
				for (int i = 0; i < all.Count; i++)
				{
					GameObject go = all[i];
					if (go == null || go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					foreach (Camera c in go.GetComponents<Camera>())
						if (c != null && c.enabled)
							return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Outside rendering this stub falls back to main, where Unity gives null.
		/// </summary>
		public static Camera current { get { return rendering != null ? rendering : main; } }

		static float ScreenW { get { return Screen.width > 0 ? Screen.width : 1; } }

		static float ScreenH { get { return Screen.height > 0 ? Screen.height : 1; } }

		/// <summary>
		/// Always maps points as an orthographic camera of orthographicSize, whatever projection is
		/// set; Unity also supports perspective.
		/// </summary>
		Vector3 ScreenToLocal(Vector3 p)
		{
			return new Vector3((p.x / ScreenW - 0.5f) * 2f * size * aspect, (p.y / ScreenH - 0.5f) * 2f * size, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ScreenToLocal(position);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (2f * size * aspect) + 0.5f) * ScreenW, (local.y / (2f * size) + 0.5f) * ScreenH, local.z);
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 local = ScreenToLocal(pos);
			local.z = 0f;
			return new Ray(transform.position + transform.rotation * local, forward);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}
	}
}
