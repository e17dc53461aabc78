/*
 * Switches the shadows of its object's Light between Soft and None; Hard also reads as enabled.
 */
using UnityEngine;

namespace PC.WorldView
{
	public class PCSunLight : MonoBehaviour
	{
		public bool ShadowsEnabled => GetComponent<Light>().shadows != LightShadows.None;

		public void EnableShadows(bool enable)
		{
			GetComponent<Light>().shadows = enable ? LightShadows.Soft : LightShadows.None;
		}
	}
}
