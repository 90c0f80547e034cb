// Stand-in for Unity's Camera: keeps its settings and maps between screen and world as a plain
// orthographic camera (orthographicSize is half the view's height in world units), placed at its
// transform's position and turned by its rotation. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }

		// The first enabled camera on an active object tagged "MainCamera", else the first camera.
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all)
					if (c.gameObject.tag == "MainCamera") return c;
				if (all.Length > 0) return all[0];
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (o != null) return (Camera)o;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public static Camera current { get { return main; } }

		// Enabled cameras on active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
				}
				return list.ToArray();
			}
		}

		Quaternion Rotation()
		{
			Quaternion q = transform.rotation;
			return Quaternion.Dot(q, q) < 1e-6f ? Quaternion.identity : q;
		}

		// Half the view's height in world units, and the pixel rect's half height and centre.
		void View(out float size, out float halfH, out float cx, out float cy)
		{
			size = orthographicSize != 0f ? orthographicSize : 1f;
			halfH = Mathf.Max(pixelHeight, 1f) / 2f;
			cx = Screen.width * rect.x + pixelWidth / 2f;
			cy = Screen.height * rect.y + pixelHeight / 2f;
		}

		// z of the screen point is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float size, halfH, cx, cy;
			View(out size, out halfH, out cx, out cy);
			Vector3 local = new Vector3((position.x - cx) / halfH * size, (position.y - cy) / halfH * size, position.z);
			return transform.position + Rotation() * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float size, halfH, cx, cy;
			View(out size, out halfH, out cx, out cy);
			Vector3 local = Quaternion.Inverse(Rotation()) * (position - transform.position);
			return new Vector3(cx + local.x / size * halfH, cy + local.y / size * halfH, local.z);
		}

		// A ray from the camera's plane along its forward direction.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Rotation() * Vector3.forward);
		}
	}
}
