/*
 * An empty marker component; the fog of war test finds its object through it.
 */
using UnityEngine;

namespace PC.WorldView
{
	public class PCFogOfWarVolumeController : MonoBehaviour
	{
	}
}
