using UnityEngine;

namespace QuabeRex
{
	/// <summary>
	/// Fits the orthographic camera on its object to the screen so that the design width is
	/// always shown whole, and keeps the world rectangle it then shows.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class CameraAdapter : MonoBehaviour
	{
		public float designWidth = 750f;
		public float designHeight = 1334f;
		public float pixelsPerUnit = 100f;

		public Rect cameraSize { get; private set; }

		void Awake()
		{
			Adapt();
		}

		public void Adapt()
		{
			Camera cam = GetComponent<Camera>();
			float designAspect = designWidth / designHeight;
			float screenAspect = (float)Screen.width / Screen.height;
			float halfHeight = designHeight / 2f / pixelsPerUnit;
			if (screenAspect < designAspect)
			{
				halfHeight *= designAspect / screenAspect;
			}
			cam.orthographicSize = halfHeight;
			float halfWidth = halfHeight * screenAspect;
			cameraSize = new Rect(-halfWidth, -halfHeight, halfWidth * 2f, halfHeight * 2f);
		}

		/// <summary>
		/// The camera's orthographic size over the design one: above 1 when the screen shows more
		/// height than the design.
		/// </summary>
		public float cameraScales()
		{
			return GetComponent<Camera>().orthographicSize / (designHeight / 2f / pixelsPerUnit);
		}
	}
}
