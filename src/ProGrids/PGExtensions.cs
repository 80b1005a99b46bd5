using UnityEngine;

namespace ProGrids
{
	public static class PGExtensions
	{
		/// <summary>
		/// Linear scan comparing each element with t.
		/// </summary>
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t) return true;
			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}

		/// <summary>
		/// True when the viewport point is within 0–1 on both axes and z is not negative, meaning
		/// in front of the camera.
		/// </summary>
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 v = cam.WorldToViewportPoint (point);

			return (v.x >= 0f && v.x <= 1.0f && v.y >= 0f && v.y <= 1.0f && v.z >= 0.0f);
		}
	}
}
