/*
 * An empty marker component; the water reflections test finds the probe on its object.
 */
using UnityEngine;

namespace PC.WorldView
{
	public class PCWaterController : MonoBehaviour
	{
	}
}
