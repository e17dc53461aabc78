/*
 * A single static depth of field flag, shared program-wide and outliving any scene.
 */
namespace PC.WorldView
{
	public static class PCRenderingVolumeHandler
	{
		public static bool DepthOfFieldEnabled = true;
	}
}
