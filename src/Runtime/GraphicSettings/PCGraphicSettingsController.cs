/*
 * Builds a runtime graphics menu under this object by cloning a header template and a button
 * template, one button per setting. Each button changes something on the scene's camera, volumes,
 * custom passes, sun light, water, fog object or terrains. Start first fills any injected
 * reference that is still unset with a scene lookup, then runs the builders in a fixed order, so
 * headers and buttons appear as children in that order. Every click handler changes its target and
 * then rewrites the button label through UpdateButtonText, which also tints the button from the
 * label's " ON" or " off" suffix.
 */
using Sirenix.Utilities;
using System.Linq;
using PC.WorldView;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Component = UnityEngine.Component;

namespace PC
{
	public class PCGraphicSettingsController : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI SectionHeaderTemplate;
		[SerializeField] private Button ButtonTemplate;

		/// <summary>
		/// Bound with the "GraphicSettings" id; Start replaces any of these three that are still
		/// unset, using Unity's null check, which also treats destroyed objects as missing.
		/// </summary>
		[Inject(Id = "GraphicSettings")] private Camera MainCamera;
		[Inject(Id = "GraphicSettings")] private PCSunLight Light;
		[Inject(Id = "GraphicSettings")] private GameObject FogOfWar;

		private void Start()
		{
			if (!MainCamera)
		    {
			    MainCamera = RTS_Camera.Instance ? RTS_Camera.Instance.GetThisCamera : null;
		    }
		    
		    if (!Light)
		    {
			    Light = FindObjectOfType<PCSunLight>();
		    }

		    if (!FogOfWar)
		    {
			    // FogOfWar may remain unset here; BuildSpecificShadersUI then leaves out only the
			    // fog button.
			    FogOfWar = FindObjectOfType<PCFogOfWarVolumeController>()?.gameObject;
		    }
		    
			BuildCameraUI();
			BuildCameraVolumeUI();
			BuildCustomPassVolumeUI();
			BuildLightUI();
			BuildSpecificShadersUI();
			BuildTerrainsUI();
			BuildCameraPositionChangeUI();

			// Templates are hidden only after every clone exists, because clones copy the
			// template's active state and would otherwise start hidden.
			SectionHeaderTemplate.gameObject.SetActive(false);
			ButtonTemplate.gameObject.SetActive(false);
		}

		private void BuildCameraUI()
		{
			var additionalCameraData = MainCamera.GetComponent<HDAdditionalCameraData>();
			
			var currentCustomFrameSettingsMask = additionalCameraData.renderingPathCustomFrameSettingsOverrideMask;
			
			// The number of enum names is the modulus for cycling, so the modes must be numbered
			// contiguously from 0; with N modes, index N-1 plus one gives N, which wraps to 0.
			int antialiasingModesCount = System.Enum.GetNames(typeof(HDAdditionalCameraData.AntialiasingMode)).Length;

			CreateNewSectionHeader("Camera:");

			var antiAliasingButton = GetNewButton();
			UpdateButtonText(antiAliasingButton, additionalCameraData.antialiasing.ToString());
			antiAliasingButton.onClick.AddListener(() =>
			{
				var newIndex = (int) additionalCameraData.antialiasing + 1;
				additionalCameraData.antialiasing =
					(HDAdditionalCameraData.AntialiasingMode) (newIndex % antialiasingModesCount);
				UpdateButtonText(antiAliasingButton, additionalCameraData.antialiasing.ToString());
			});

			var distortionButton = GetNewButton();
			// The label shows ON while the override bit is clear and off while it is set, and the
			// click handler keeps this same inversion.
			UpdateTogglingButtonText(distortionButton, "Distortion", !currentCustomFrameSettingsMask.mask[(int)FrameSettingsField.Distortion]);
			distortionButton.onClick.AddListener(() =>
			{
				// Custom rendering settings are switched on at the first click so that the
				// override mask written below is used by the camera.
				if (!additionalCameraData.customRenderingSettings)
				{
					additionalCameraData.customRenderingSettings = true;
				}
				
				// The mask is read again from the camera on each click instead of relying on the
				// captured variable, which the distortion and LOD handlers share, and the whole
				// mask is then assigned back through the property.
				currentCustomFrameSettingsMask = additionalCameraData.renderingPathCustomFrameSettingsOverrideMask;
				var isOverride = !currentCustomFrameSettingsMask.mask[(int) FrameSettingsField.Distortion];
				currentCustomFrameSettingsMask.mask[(int) FrameSettingsField.Distortion] = isOverride;
				additionalCameraData.renderingPathCustomFrameSettingsOverrideMask = currentCustomFrameSettingsMask;
				
				UpdateTogglingButtonText(distortionButton, "Distortion", !isOverride);
			});
			
			
			var lodButton = GetNewButton();
			UpdateTogglingButtonText(lodButton, "LOD", !currentCustomFrameSettingsMask.mask[(int)FrameSettingsField.LODBias]);
			lodButton.onClick.AddListener(() =>
			{
				if (!additionalCameraData.customRenderingSettings)
				{
					additionalCameraData.customRenderingSettings = true;
				}
				
				currentCustomFrameSettingsMask = additionalCameraData.renderingPathCustomFrameSettingsOverrideMask;
				var isOverride = !currentCustomFrameSettingsMask.mask[(int) FrameSettingsField.LODBias];
				currentCustomFrameSettingsMask.mask[(int) FrameSettingsField.LODBias] = isOverride;
				// The three LOD-related bits are always set together, so they never disagree.
				currentCustomFrameSettingsMask.mask[(int) FrameSettingsField.LODBiasMode] = isOverride;
				currentCustomFrameSettingsMask.mask[(int) FrameSettingsField.LODBiasQualityLevel] = isOverride;
				additionalCameraData.renderingPathCustomFrameSettingsOverrideMask = currentCustomFrameSettingsMask;
				
				UpdateTogglingButtonText(lodButton, "LOD", !isOverride);
			});
		}
		
		private void BuildCameraVolumeUI()
		{
			CreateNewSectionHeader("Camera volume:");
			
			var volume = MainCamera.GetComponent<Volume>();

			// Only the first volume button is selected, giving the menu an initial focus.
			bool firstDone = false;
			foreach (var component in volume.profile.components)
			{
				var button = GetNewButton();
				UpdateTogglingButtonText(button, GetVolumeComponentName(component), component.active);
				// Each handler captures its own loop component, because C# foreach gives every
				// iteration a fresh variable.
				button.onClick.AddListener(() =>
				{
					component.active = !component.active;
					UpdateTogglingButtonText(button, GetVolumeComponentName(component), component.active);
					OnVolumeComponentToggled(component);
				});

				if (!firstDone)
				{
					button.Select();
					firstDone = true;
				}
			}
		}

		/// <summary>
		/// Copies the new active state onto every component of exactly the same runtime type in
		/// loaded profiles named with the "runtime" prefix, skipping the toggled instance itself.
		/// </summary>
		private void OnVolumeComponentToggled(VolumeComponent componentToggled)
		{
			// Toggle the same v. component in any other runtime volume profiles
			foreach (var volumeProfile in FindObjectsOfType<VolumeProfile>().Where(v => v.name.StartsWith("runtime")))
			{
				foreach (var component in volumeProfile.components)
				{
					// The exact type comparison means a subclass or base class of the toggled
					// component is left untouched.
					if (component.GetType() == componentToggled.GetType() && 
					    component != componentToggled)
					{
						component.active = componentToggled.active;
					}
				}
			}
			
			// Save depth of field state
			if (componentToggled is DepthOfField)
			{
				PCRenderingVolumeHandler.DepthOfFieldEnabled = componentToggled.active;
			}
		}

		private void BuildCustomPassVolumeUI()
		{
			CreateNewSectionHeader("Custom pass volume:");
			
			// Uses the first CustomPassVolume found on the camera or its children; each pass in it
			// gets one enable toggle.
			var customPassVolume = MainCamera.GetComponentInChildren<CustomPassVolume>();
			foreach (var customPass in customPassVolume.customPasses)
			{
				var button = GetNewButton();
				UpdateTogglingButtonText(button, customPass.name, customPass.enabled);
				button.onClick.AddListener(() =>
				{
					customPass.enabled = !customPass.enabled;
					UpdateTogglingButtonText(button, customPass.name, customPass.enabled);
				});
			}
		}

		private void BuildLightUI()
		{
			CreateNewSectionHeader("Light:");
			
			var shadowsButton = GetNewButton();
			UpdateTogglingButtonText(shadowsButton, "Shadows", Light.ShadowsEnabled);
			shadowsButton.onClick.AddListener(() =>
			{
				// The label reads ShadowsEnabled back after the call, so it shows whatever the
				// light reports rather than the requested value.
				Light.EnableShadows(!Light.ShadowsEnabled);
				UpdateTogglingButtonText(shadowsButton, "Shadows", Light.ShadowsEnabled);
			});
		}

		private void BuildSpecificShadersUI()
		{
			CreateNewSectionHeader("Specific shaders:");
			
			// FindObjectsOfType returns only active objects, so water that is inactive at build
			// time is never listed; the list is kept, so objects turned off later can still be
			// turned back on.
			var allWaterObjects = FindObjectsOfType<GameObject>().Where(go => go.name == "WaterUnderTerrain(Clone)").ToList();
			string GetWaterButtonStatus()
			{
				var status = "Mixed";

				// Gives Mixed when some water objects are active and others are not; an empty list
				// satisfies the first All and shows ON.
				if (allWaterObjects.All(go => go.activeInHierarchy))
				{
					status = "ON";
				}
				else if (allWaterObjects.All(go => !go.activeInHierarchy))
				{
					status = "off";
				}

				return status;
			}

			var waterButton = GetNewButton();
				UpdateTogglingButtonText(waterButton, "Water", GetWaterButtonStatus());
			waterButton.onClick.AddListener(() =>
			{
				// The first object's state decides the target, so a mixed set becomes uniform; if
				// the first is active, all are deactivated.
				var shouldBeActive = !allWaterObjects[0].activeInHierarchy;
				allWaterObjects.ForEach(waterObject => waterObject.SetActive(shouldBeActive));
				UpdateTogglingButtonText(waterButton, "Water", GetWaterButtonStatus());
			});
			
			var waterController = FindObjectOfType<PCWaterController>();
			var waterReflectionProbe = waterController.GetComponent<PlanarReflectionProbe>();
			
			// The probe has a single enabled flag, so only ON or off can come back and the Mixed
			// default is always replaced.
			string GetWaterReflectionButtonStatus()
			{
				var status = "Mixed";

				if (waterReflectionProbe.enabled)
				{
					status = "ON";
				}
				else
				{
					status = "off";
				}

				return status;
			}
			
				var waterReflectionButton = GetNewButton();
				UpdateTogglingButtonText(waterReflectionButton, "Water Reflections", GetWaterReflectionButtonStatus());
			waterReflectionButton.onClick.AddListener(() =>
			{
				var shouldBeActive = !waterReflectionProbe.enabled;
				waterReflectionProbe.enabled = shouldBeActive;
				UpdateTogglingButtonText(waterReflectionButton, "Water Reflections", GetWaterReflectionButtonStatus());
			});
			
			// Returning here skips only the fog button, because nothing is built after it.
			if (!FogOfWar)
			{
				return;
			}
			
			var fowButton = GetNewButton();
			UpdateTogglingButtonText(fowButton, "Fog of War", FogOfWar.activeInHierarchy);
			fowButton.onClick.AddListener(() =>
			{
				FogOfWar.SetActive(!FogOfWar.activeInHierarchy);
				UpdateTogglingButtonText(fowButton, "Fog of War", FogOfWar.activeInHierarchy);
			});
		}

		private void BuildTerrainsUI()
		{
			CreateNewSectionHeader("Terrains:");
			
			// The first terrain's values drive both the labels and the toggle decisions, and each
			// click writes the same value to every terrain.
			Terrain[] allTerrains = FindObjectsOfType<Terrain>();

			var pixelErrorButton = GetNewButton();
			UpdateButtonText(pixelErrorButton, $"Pixel error - {allTerrains[0].heightmapPixelError}");
			pixelErrorButton.onClick.AddListener(() =>
			{
				// Pixel error switches to 200 when it is about 1 and to 1 otherwise; for example,
				// 5 becomes 1, then 200 on the next click.
				var targetPixelError = Mathf.Approximately(allTerrains[0].heightmapPixelError, 1) ? 200 : 1;
				
				allTerrains.ForEach(terrain  => terrain.heightmapPixelError = targetPixelError);
				UpdateButtonText(pixelErrorButton, $"Pixel error - {allTerrains[0].heightmapPixelError}");
			});
			
			var baseMapDistButton = GetNewButton();
			UpdateButtonText(baseMapDistButton, $"Base map dist. - {allTerrains[0].basemapDistance}");
			baseMapDistButton.onClick.AddListener(() =>
			{
				// Base map distance switches to 20000 when it is about 0 and to 0 otherwise.
				var targetBaseMapDist = Mathf.Approximately(allTerrains[0].basemapDistance, 0) ? 20000 : 0;
				
				allTerrains.ForEach(terrain  => terrain.basemapDistance = targetBaseMapDist);
				UpdateButtonText(baseMapDistButton, $"Base map dist. - {allTerrains[0].basemapDistance}");
			});
		}
		
		private void BuildCameraPositionChangeUI()
		{
			CreateNewSectionHeader("Change camera position:");
			
			CreateNewPositionButton("Map corner", 0,
				new Vector3(-400, 12, -400), Quaternion.Euler(10, -135, 0));
			
			CreateNewPositionButton("Top down view on player base", 1,
				new Vector3(-220, 12, 240), Quaternion.Euler(85, -270, 0));
			
			// A local function, so the calls above can use it before its declaration; each call
			// captures its own preset values for the click handler.
			void CreateNewPositionButton(
				string positionName, float cameraZoomPosition, Vector3 cameraOffsetPosition, Quaternion cameraOffsetRotation)
			{
				var button = GetNewButton();
				UpdateButtonText(button, positionName);
				button.onClick.AddListener(() =>
				{
					ChangeCameraPosition(cameraZoomPosition, cameraOffsetPosition, cameraOffsetRotation);
				});
			}
		}

		/// <summary>
		/// Sets the RTS_Camera target zoom, then moves and rotates the camera's parent transform in
		/// world space, so the main camera must have a parent.
		/// </summary>
		private void ChangeCameraPosition(
			float cameraZoomPosition, Vector3 cameraOffsetPosition, Quaternion cameraOffsetRotation)
		{
			var camera = MainCamera.GetComponent<RTS_Camera>();
			camera.SetTargetZoomPosition(cameraZoomPosition, false);
			
			var cameraOffset = MainCamera.transform.parent;
			cameraOffset.position = cameraOffsetPosition;
			cameraOffset.rotation = cameraOffsetRotation;
		}
		
		/// <summary>
		/// Turns a bool into the ON or off text that UpdateButtonText checks for when colouring.
		/// </summary>
		private void UpdateTogglingButtonText(Button button, string buttonName, bool property)
		{
			UpdateTogglingButtonText(button, buttonName, property ? "ON" : "off");
		}

		private void UpdateTogglingButtonText(Button button, string buttonName, string statusText)
		{
			UpdateButtonText(button, $"{buttonName} - {statusText}");
		}

		private void UpdateButtonText(Button button, string text)
		{
			button.GetComponentInChildren<TextMeshProUGUI>().text = text;
			var buttonColorBlock = button.colors;
			// Only labels ending in " ON" or " off" are tinted green or red; numeric labels and
			// Mixed stay white.
			buttonColorBlock.normalColor = text.EndsWith(" ON") ? new Color(0.7f, 1f, 0.5f,  1) :
				(text.EndsWith(" off") ? new Color(1f, 0.5f, 0.4f, 1) : Color.white);
			button.colors = buttonColorBlock;
		}

		private void CreateNewSectionHeader(string text)
		{
			// Clones become children of this transform in call order, which is why the builders'
			// order in Start sets the menu layout.
			var newSectionHeader = Instantiate(SectionHeaderTemplate, transform);
			newSectionHeader.text = text;
		}

		private Button GetNewButton()
		{
			return Instantiate(ButtonTemplate, transform);
		}

		public void CloseSettings()
		{
			// Unloads the settings scene by name, which removes this menu along with it.
			SceneManager.UnloadSceneAsync("PCGraphicSettings");
		}
		

		/// <summary>
		/// Uses the component's display name when it has one and falls back to the type name, so
		/// every button gets a non-empty label.
		/// </summary>
		internal static string GetVolumeComponentName(VolumeComponent component)
		{
			if (!string.IsNullOrEmpty(component.displayName))
				return component.displayName;
			return component.GetType().Name;
		}
	}
}
