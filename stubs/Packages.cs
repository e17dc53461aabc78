// Stand-in for TextMeshPro's UI text, Zenject's Inject attribute and Odin's Sirenix.Utilities ForEach.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text;
	}
}

namespace Zenject
{
	public class InjectAttribute : Attribute
	{
		public object Id;
	}
}

namespace Sirenix.Utilities
{
	public static class LinqExtensions
	{
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source)
			{
				action(item);
			}
			return source;
		}
	}
}
