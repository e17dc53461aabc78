using UnityEngine;

namespace PC.WorldView
{
	public class RTS_Camera : MonoBehaviour
	{
		public static RTS_Camera Instance { get; private set; }

		// From 0 to 1.
		public float ZoomPosition { get; private set; }

		public Camera GetThisCamera => GetComponent<Camera>();

		private void Awake()
		{
			// The last camera woken wins, so each OpenSettings replaces it.
			Instance = this;
		}

		public void SetTargetZoomPosition(float zoomPosition, bool smoothly)
		{
			// Easing over frames is not written: nothing here runs frames.
			if (!smoothly)
			{
				ZoomPosition = zoomPosition;
			}
		}
	}
}
