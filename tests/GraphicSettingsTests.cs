/*
 * Opens the settings menu through Program.OpenSettings, clicks its buttons by label, and checks
 * what each button shows and which world objects it changes. xUnit makes a new class instance for
 * each test, so the field initializer opens the menu anew each time. Static state, such as the
 * depth of field flag and the scene unload event, carries across tests. Click takes the first
 * active button whose label starts with the given text, so each prefix must pick out one button.
 */
using System.Linq;
using PC;
using PC.WorldView;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GraphicSettingsTests
{
	private readonly PCGraphicSettingsController controller = Program.OpenSettings();

	/// <summary>
	/// Reads Instance, which the newest RTS_Camera's Awake sets, so it follows the latest
	/// OpenSettings.
	/// </summary>
	private HDAdditionalCameraData CameraData => RTS_Camera.Instance.GetComponent<HDAdditionalCameraData>();

	private static string Label(Button button) => button.GetComponentInChildren<TextMeshProUGUI>().text;

	/// <summary>
	/// First throws when no active button matches, which fails the test. The check found &amp;&amp;
	/// skips children without a Button, since a null Object converts to false.
	/// </summary>
	private Button Click(string label)
	{
		var button = controller.transform.Cast<Transform>().Select(child => child.GetComponent<Button>())
			.First(found => found && found.gameObject.activeInHierarchy && Label(found).StartsWith(label));
		button.onClick.Invoke();
		return button;
	}

	[Fact]
	public void OpenBuildsEachSectionHidesTheTemplatesAndSelectsTheFirstCameraVolumeButton()
	{
		var children = controller.transform.Cast<Transform>().ToList();
		Assert.Equal(new[] { "Camera:", "Camera volume:", "Custom pass volume:", "Light:", "Specific shaders:", "Terrains:", "Change camera position:" },
			children.Where(child => child.gameObject.activeInHierarchy && !child.GetComponent<Button>()).Select(header => header.GetComponent<TextMeshProUGUI>().text));
		// The hidden children must be exactly the first two, the templates OpenSettings creates
		// before Start.
		Assert.Equal(children.Take(2), children.Where(child => !child.gameObject.activeInHierarchy));
		// Start is expected to leave the first camera volume button selected.
		Assert.Equal("DepthOfField - ON", Label(EventSystem.current.currentSelectedGameObject.GetComponent<Button>()));
	}

	[Fact]
	public void AntiAliasingMovesToTheNextModeAndWrapsToTheFirst()
	{
		// Modes run None, Fast, Temporal, Subpixel and back to None; the label names the new mode,
		// and the colour stays white.
		var button = Click("None");
		Assert.Equal(("FastApproximateAntialiasing", Color.white), (Label(button), button.colors.normalColor));
		Assert.Equal(HDAdditionalCameraData.AntialiasingMode.FastApproximateAntialiasing, CameraData.antialiasing);
		Click("Fast");
		Click("Temporal");
		Assert.Equal("None", Label(Click("Subpixel")));
		Assert.Equal(HDAdditionalCameraData.AntialiasingMode.None, CameraData.antialiasing);
	}

	[Fact]
	public void DistortionTogglesItsMaskBitWithCustomRenderingSettings()
	{
		var button = Click("Distortion");
		// Turning distortion off means setting its override bit with customRenderingSettings on,
		// and the button turns red (1, 0.5, 0.4); turning it on again clears the bit and turns the
		// button green (0.7, 1, 0.5).
		Assert.True(CameraData.customRenderingSettings && CameraData.renderingPathCustomFrameSettingsOverrideMask.mask[(int)FrameSettingsField.Distortion]);
		Assert.Equal(("Distortion - off", new Color(1f, 0.5f, 0.4f, 1)), (Label(button), button.colors.normalColor));
		Click("Distortion");
		Assert.False(CameraData.renderingPathCustomFrameSettingsOverrideMask.mask[(int)FrameSettingsField.Distortion]);
		Assert.Equal(("Distortion - ON", new Color(0.7f, 1f, 0.5f, 1)), (Label(button), button.colors.normalColor));
	}

	[Fact]
	public void LodSetsAllThreeLodBitsWithCustomRenderingSettings()
	{
		Assert.Equal("LOD - off", Label(Click("LOD")));
		var mask = CameraData.renderingPathCustomFrameSettingsOverrideMask.mask;
		Assert.True(CameraData.customRenderingSettings && mask[(int)FrameSettingsField.LODBias] && mask[(int)FrameSettingsField.LODBiasMode] && mask[(int)FrameSettingsField.LODBiasQualityLevel]);
		// One click sets all three LOD bits but leaves the distortion bit alone.
		Assert.False(mask[(int)FrameSettingsField.Distortion]);
	}

	[Fact]
	public void CameraVolumeTogglesItsKindInRuntimeProfilesAndSavesOnlyDepthOfField()
	{
		var profiles = Object.FindObjectsOfType<VolumeProfile>();
		// This profile is made after the menu opened and is not among profiles; the test expects
		// it to stay untouched.
		var otherProfile = new VolumeProfile { name = "Other Profile" };
		otherProfile.components.Add(new DepthOfField());
		// The flag is static and may still be false from an earlier test, so it is reset here.
		PCRenderingVolumeHandler.DepthOfFieldEnabled = true;
		Click("Bloom");
		// Bloom does not touch the flag; only depth of field is saved there.
		Assert.True(PCRenderingVolumeHandler.DepthOfFieldEnabled);
		Assert.Equal("DepthOfField - off", Label(Click("DepthOfField")));
		Assert.False(PCRenderingVolumeHandler.DepthOfFieldEnabled);
		// After both clicks, every component in both opening profiles is inactive.
		Assert.All(profiles.SelectMany(profile => profile.components), component => Assert.False(component.active));
		Assert.True(otherProfile.components[0].active);
	}

	[Fact]
	public void CustomPassVolumeTogglesItsPass()
	{
		var passes = RTS_Camera.Instance.GetComponentInChildren<CustomPassVolume>().customPasses;
		// Clicks the second pass by its name; only that pass turns off.
		Assert.Equal($"{passes[1].name} - off", Label(Click(passes[1].name)));
		Assert.Equal((true, false), (passes[0].enabled, passes[1].enabled));
	}

	[Fact]
	public void ShadowsToggleTheSunsLight()
	{
		// The sun's light is the only Light that OpenSettings creates.
		var light = Object.FindObjectOfType<Light>();
		Assert.Equal(("Shadows - off", LightShadows.None), (Label(Click("Shadows")), light.shadows));
		Assert.Equal(("Shadows - ON", LightShadows.Soft), (Label(Click("Shadows")), light.shadows));
	}

	[Fact]
	public void WaterTogglesEveryWaterObject()
	{
		// The trailing dash keeps the prefix from matching Water Reflections.
		Assert.Equal("Water - off", Label(Click("Water - ")));
		Assert.All(Object.FindObjectsOfType<GameObject>().Where(water => water.name == "WaterUnderTerrain(Clone)"), water => Assert.False(water.activeInHierarchy));
	}

	[Fact]
	public void WaterReflectionsToggleTheWaterProbe()
	{
		Assert.Equal("Water Reflections - off", Label(Click("Water Reflections")));
		Assert.False(Object.FindObjectOfType<PCWaterController>().GetComponent<PlanarReflectionProbe>().enabled);
	}

	[Fact]
	public void FogOfWarTogglesItsObject()
	{
		Assert.Equal("Fog of War - off", Label(Click("Fog of War")));
		Assert.False(Object.FindObjectOfType<PCFogOfWarVolumeController>().gameObject.activeInHierarchy);
	}

	[Fact]
	public void OpenWithoutFogOfWarBuildsTheRestWithoutItsButton()
	{
		// Opening again in the same test reloads the scene, so only the second world's objects
		// count.
		var children = Program.OpenSettings(false).transform.Cast<Transform>().ToList();
		Assert.DoesNotContain(children, child => child.gameObject.activeInHierarchy && child.GetComponentInChildren<TextMeshProUGUI>().text.StartsWith("Fog of War"));
		// children[1] is the button template, which stays hidden.
		Assert.False(children[1].gameObject.activeInHierarchy);
	}

	[Fact]
	public void PixelErrorAlternatesBetweenOneAndTwoHundredOnEveryTerrain()
	{
		// Pixel error goes from its opening 5 to 1, then to 200 on the next click.
		Assert.Equal("Pixel error - 1", Label(Click("Pixel error")));
		Assert.All(Object.FindObjectsOfType<Terrain>(), terrain => Assert.Equal(1, terrain.heightmapPixelError));
		Click("Pixel error");
		Assert.All(Object.FindObjectsOfType<Terrain>(), terrain => Assert.Equal(200, terrain.heightmapPixelError));
	}

	[Fact]
	public void BaseMapDistanceAlternatesBetweenZeroAndTwentyThousandOnEveryTerrain()
	{
		// Base map distance goes from its opening 1000 to 0, then to 20000 on the next click.
		Assert.Equal("Base map dist. - 0", Label(Click("Base map dist.")));
		Assert.All(Object.FindObjectsOfType<Terrain>(), terrain => Assert.Equal(0, terrain.basemapDistance));
		Click("Base map dist.");
		Assert.All(Object.FindObjectsOfType<Terrain>(), terrain => Assert.Equal(20000, terrain.basemapDistance));
	}

	[Fact]
	public void CameraPositionsSetTheZoomAndMoveAndTurnTheRig()
	{
		var rig = RTS_Camera.Instance.transform.parent;
		Click("Top down view on player base");
		// The stub Quaternion keeps its Euler angles, so equality compares the exact angles given.
		Assert.Equal((1f, new Vector3(-220, 12, 240), Quaternion.Euler(85, -270, 0)), (RTS_Camera.Instance.ZoomPosition, rig.position, rig.rotation));
		Click("Map corner");
		Assert.Equal((0f, new Vector3(-400, 12, -400), Quaternion.Euler(10, -135, 0)), (RTS_Camera.Instance.ZoomPosition, rig.position, rig.rotation));
	}

	[Fact]
	public void CloseUnloadsTheSettingsScene()
	{
		string unloaded = null;
		UnityEngine.Events.UnityAction<Scene> onUnloaded = scene => unloaded = scene.name;
		// The event is static, so the handler is removed before the assert; a failing assert then
		// cannot leave it attached.
		SceneManager.sceneUnloaded += onUnloaded;
		controller.CloseSettings();
		SceneManager.sceneUnloaded -= onUnloaded;
		Assert.Equal("PCGraphicSettings", unloaded);
	}
}
