// Stand-in for UnityEngine's core: objects, game objects, components and a few value types, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		// Every object created since the last SceneManager.LoadScene.
		internal static readonly List<Object> all = new List<Object>();

		public string name;

		protected Object()
		{
			all.Add(this);
		}

		/// <summary>
		/// Here only null is false; Unity also treats a destroyed object as false.
		/// </summary>
		public static implicit operator bool(Object exists) => exists != null;

		/// <summary>
		/// Here inactive objects are found too, unlike Unity, which skips them by default.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object => all.OfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object => all.OfType<T>().ToArray();

		public static T Instantiate<T>(T original, Transform parent) where T : Component
		{
			return original.gameObject.Copy(parent).GetComponent<T>();
		}
	}

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private bool activeSelf = true;

		public Transform transform { get; }

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
		}

		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		private Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}

		// A fresh object of the same name, components and children, placed under parent.
		internal GameObject Copy(Transform parent)
		{
			var copy = new GameObject(name);
			copy.transform.parent = parent;
			// Field values are not copied here, unlike Unity's Instantiate, which copies them and
			// adds (Clone) to the name.
			components.ForEach(component => copy.AddComponent(component.GetType()));
			foreach (Transform child in transform)
			{
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		/// <summary>
		/// Inactive children are searched too, unlike Unity's default.
		/// </summary>
		public T GetComponentInChildren<T>() => GetComponent<T>() ?? transform.Cast<Transform>().Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);
	}

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; }

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class ScriptableObject : Object
	{
	}

	public class Camera : Behaviour
	{
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class Terrain : Behaviour
	{
		public float heightmapPixelError;
		public float basemapDistance;
	}

	public record struct Vector3(float x, float y, float z)
	{
		public override string ToString() => $"({x}, {y}, {z})";
	}

	// Keeps the Euler angles it was made from; nothing here turns vectors.
	public record struct Quaternion(Vector3 eulerAngles)
	{
		public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));
	}

	public record struct Color(float r, float g, float b, float a)
	{
		public static Color white => new Color(1, 1, 1, 1);
	}

	public static class Mathf
	{
		public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1e-6f;
	}
}
