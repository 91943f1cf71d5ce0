// Stands in for the Unity engine's Camera: nothing is drawn; it keeps its settings and projects
// points as a perspective camera at its transform would, over its rect of the screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// The enabled cameras of the live scene.
		public static Camera[] allCameras => Array.FindAll(Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o), c => c.enabled);

		// The camera named "Main Camera" or "MainCamera", else the first camera.
		public static Camera main
		{
			get
			{
				Camera[] cameras = allCameras;
				return Array.Find(cameras, c => c.gameObject.name == "Main Camera" || c.gameObject.name == "MainCamera") ?? (cameras.Length > 0 ? cameras[0] : null);
			}
		}

		// x, y in pixels; z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v3Local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float fTan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float fNdcX = v3Local.x / (v3Local.z * fTan * Aspect());
			float fNdcY = v3Local.y / (v3Local.z * fTan);
			return new Vector3(PixelX() + (fNdcX + 1f) * 0.5f * PixelWidth(), PixelY() + (fNdcY + 1f) * 0.5f * PixelHeight(), v3Local.z);
		}

		// From the near plane through the pixel at position's x, y.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float fTan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float fNdcX = (position.x - PixelX()) / PixelWidth() * 2f - 1f;
			float fNdcY = (position.y - PixelY()) / PixelHeight() * 2f - 1f;
			Vector3 v3Dir = transform.rotation * new Vector3(fNdcX * fTan * Aspect(), fNdcY * fTan, 1f);
			return new Ray(transform.position + v3Dir * nearClipPlane, v3Dir);
		}

		private float PixelX() => rect.x * Screen.width;
		private float PixelY() => rect.y * Screen.height;
		private float PixelWidth() => rect.width * Screen.width;
		private float PixelHeight() => rect.height * Screen.height;
		private float Aspect() => PixelWidth() / PixelHeight();
	}
}
