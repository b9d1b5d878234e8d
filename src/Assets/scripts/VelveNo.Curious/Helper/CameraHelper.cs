using UnityEngine;

namespace VelveNo.Curious.Helper
{
	public static class CameraHelper
	{
		/// <summary>
		/// The screen rectangle (GUI coordinates: y from the top) covered by the transform's renderer bounds.
		/// </summary>
		public static Rect TransformBoundsToScreenRect(Camera camera, Transform transform)
		{
			Bounds bounds = transform.renderer.bounds;
			Vector3 min = camera.WorldToScreenPoint(bounds.min);
			Vector3 max = camera.WorldToScreenPoint(bounds.max);
			return new Rect(min.x, Screen.height - max.y, max.x - min.x, max.y - min.y);
		}
	}
}
