// Stand-in for Unity's Scriptable Render Pipeline core (volumes) and for HDRP's camera data, passes and probes; it renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public class VolumeComponent : ScriptableObject
	{
		public bool active = true;

		public string displayName { get; protected set; } = "";
	}

	public class VolumeProfile : ScriptableObject
	{
		public List<VolumeComponent> components = new List<VolumeComponent>();
	}

	public class Volume : MonoBehaviour
	{
		public VolumeProfile profile;
	}

	public struct BitArray128
	{
		private UInt128 bits;

		public bool this[int index]
		{
			get => (bits >> index & 1) != 0;
			set => bits = value ? bits | (UInt128)1 << index : bits & ~((UInt128)1 << index);
		}
	}
}

namespace UnityEngine.Rendering.HighDefinition
{
	public enum FrameSettingsField
	{
		Distortion,
		LODBias,
		LODBiasMode,
		LODBiasQualityLevel
	}

	public struct FrameSettingsOverrideMask
	{
		public BitArray128 mask;
	}

	public class HDAdditionalCameraData : MonoBehaviour
	{
		public enum AntialiasingMode
		{
			None,
			FastApproximateAntialiasing,
			TemporalAntialiasing,
			SubpixelMorphologicalAntiAliasing
		}

		public AntialiasingMode antialiasing;
		public bool customRenderingSettings;
		public FrameSettingsOverrideMask renderingPathCustomFrameSettingsOverrideMask;
	}

	/// <summary>
	/// Here the class is concrete so it can be built with new; HDRP's CustomPass is abstract.
	/// </summary>
	public class CustomPass
	{
		public string name;
		public bool enabled = true;
	}

	public class CustomPassVolume : MonoBehaviour
	{
		public List<CustomPass> customPasses = new List<CustomPass>();
	}

	public class PlanarReflectionProbe : Behaviour
	{
	}

	public class DepthOfField : VolumeComponent
	{
	}

	public class Bloom : VolumeComponent
	{
	}
}
