// Does Unity's part for the graphic settings menu: builds a small world, starts the menu and clicks the buttons that are typed.
using System;
using System.Collections.Generic;
using System.Reflection;
using PC;
using PC.WorldView;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// LoadScene runs first because it drops every earlier object from what the Find calls see, so
	/// each call, one per test, starts from an empty world.
	/// </summary>
	public static PCGraphicSettingsController OpenSettings(bool withFogOfWar = true)
	{
		SceneManager.LoadScene("PCGraphicSettings");

		// PrintMenu and the tests reach the rig through RTS_Camera.Instance.transform.parent, so
		// the camera needs this parent; RTS_Camera's Awake, run by AddComponent, sets Instance.
		var camera = NewObject("Main Camera", NewObject("Camera Rig").transform);
		camera.AddComponent<Camera>();
		camera.AddComponent<HDAdditionalCameraData>();
		camera.AddComponent<RTS_Camera>();
		camera.AddComponent<Volume>().profile = NewProfile("Camera Profile");
		var customPassVolume = NewObject("Custom Pass Volume", camera.transform).AddComponent<CustomPassVolume>();
		// There are two passes, so the test can switch the second by name and see that the first
		// stays on.
		customPassVolume.customPasses.Add(new CustomPass { name = "Outline" });
		customPassVolume.customPasses.Add(new CustomPass { name = "Selection Highlight" });
		// This profile belongs to no volume, yet the camera volume test expects its components to
		// be switched too.
		NewProfile("runtime Profile");

		var sun = NewObject("Sun");
		sun.AddComponent<Light>().shadows = LightShadows.Soft;
		sun.AddComponent<PCSunLight>();
		// Without this object, the menu is expected to show no Fog of War button.
		if (withFogOfWar)
		{
			NewObject("Fog of War").AddComponent<PCFogOfWarVolumeController>();
		}
		var water = NewObject("Water");
		water.AddComponent<PCWaterController>();
		water.AddComponent<PlanarReflectionProbe>();
		// Two objects share this name; the water test expects one click to hide both.
		NewObject("WaterUnderTerrain(Clone)");
		NewObject("WaterUnderTerrain(Clone)");
		for (var i = 0; i < 2; i++)
		{
			var terrain = NewObject("Terrain").AddComponent<Terrain>();
			// The starting values 5 and 1000 match none of the values the terrain tests expect
			// after a click (1 or 200, and 0 or 20000).
			terrain.heightmapPixelError = 5;
			terrain.basemapDistance = 1000;
		}

		var canvas = NewObject("PCGraphicSettings");
		var controller = canvas.AddComponent<PCGraphicSettingsController>();
		// The templates are the canvas's first two children; the tests expect exactly these two to
		// end up hidden.
		var sectionHeaderTemplate = NewObject("Section Header", canvas.transform).AddComponent<TextMeshProUGUI>();
		var buttonTemplate = NewObject("Button", canvas.transform).AddComponent<Button>();
		NewObject("Text", buttonTemplate.transform).AddComponent<TextMeshProUGUI>();

		// Unity's serializer sets the fields and calls Start.
		var flags = BindingFlags.Instance | BindingFlags.NonPublic;
		// GetField gives null for a name the controller lacks as a private instance field, and
		// SetValue then throws.
		typeof(PCGraphicSettingsController).GetField("SectionHeaderTemplate", flags).SetValue(controller, sectionHeaderTemplate);
		typeof(PCGraphicSettingsController).GetField("ButtonTemplate", flags).SetValue(controller, buttonTemplate);
		typeof(PCGraphicSettingsController).GetMethod("Start", flags).Invoke(controller, null);
		return controller;
	}

	public static void Main()
	{
		var controller = OpenSettings();
		var open = true;
		// open turns false only when the settings scene unloads, and the loop checks it before
		// reading another line.
		SceneManager.sceneUnloaded += scene =>
		{
			Console.WriteLine($"Unloaded scene {scene.name}");
			open = scene.name != "PCGraphicSettings";
		};

		var buttons = PrintMenu(controller);
		string line;
		while (open && (line = Console.ReadLine()) != null)
		{
			// With 5 buttons, typing 3 clicks buttons[2], while 0 or 6 gets the help line.
			if (int.TryParse(line, out var number) && number >= 1 && number <= buttons.Count)
			{
				buttons[number - 1].onClick.Invoke();
			}
			else if (line.Trim() == "close")
			{
				controller.CloseSettings();
			}
			else
			{
				Console.WriteLine($"Type a button's number (1 to {buttons.Count}) to click it, or close.");
			}

			if (open)
			{
				buttons = PrintMenu(controller);
			}
		}
	}

	/// <summary>
	/// Visits the controller's direct children in order and skips inactive ones, such as the
	/// templates. Text children print as headers, and buttons are numbered from 1 in the order of
	/// the returned list, so number n is buttons[n - 1]. An active child with neither component
	/// throws.
	/// </summary>
	private static List<Button> PrintMenu(PCGraphicSettingsController controller)
	{
		var buttons = new List<Button>();
		foreach (Transform child in controller.transform)
		{
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}
			var button = child.GetComponent<Button>();
			if (!button)
			{
				Console.WriteLine(child.GetComponent<TextMeshProUGUI>().text);
				continue;
			}

			buttons.Add(button);
			var color = button.colors.normalColor;
			// For example, (0.7, 1, 0.5) prints green because g exceeds r, and (1, 0.5, 0.4)
			// prints red.
			var colorName = color == Color.white ? "white" : color.g > color.r ? "green" : "red";
			var selected = EventSystem.current.currentSelectedGameObject == child.gameObject ? "  <- selected" : "";
			Console.WriteLine($"  {buttons.Count,2}. {button.GetComponentInChildren<TextMeshProUGUI>().text} ({colorName}){selected}");
		}

		var rig = RTS_Camera.Instance.transform.parent;
		Console.WriteLine($"Camera: rig at {rig.position}, turned {rig.rotation.eulerAngles}, zoom {RTS_Camera.Instance.ZoomPosition}");
		return buttons;
	}

	private static GameObject NewObject(string name, Transform parent = null)
	{
		var gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		return gameObject;
	}

	private static VolumeProfile NewProfile(string name)
	{
		var profile = new VolumeProfile { name = name };
		profile.components.Add(new DepthOfField());
		profile.components.Add(new Bloom());
		return profile;
	}
}
