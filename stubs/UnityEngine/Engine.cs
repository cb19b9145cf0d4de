// Stand-in for the Unity engine, not the engine: time, logging, the grid, sprites and the
// attributes the code uses. Nothing is rendered: a renderer only keeps what it is given.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		/// <summary>
		/// The stand-in only runs as the player, never as the editor.
		/// </summary>
		public static bool isPlaying => true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class Grid : Behaviour
	{
		[field: SerializeField] public Vector3 cellSize { get; set; } = new(1, 1, 0);
	}

	public class SpriteRenderer : Component
	{
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public bool flipX { get; set; }
		[field: SerializeField] public string sortingLayerName { get; set; } = "Default";
		[field: SerializeField] public int sortingOrder { get; set; }
		[field: SerializeField] public Material material { get; set; }
	}

	/// <summary>
	/// A blank placeholder: it has a name and no pixels.
	/// </summary>
	public class Sprite : Object {}

	public class Material : Object {}

	public class AnimationCurve {}

	public interface IExposedPropertyTable
	{
		Object GetReferenceValue(string id, out bool idValid);
	}

	[Serializable]
	public struct ExposedReference<T> where T : Object
	{
		public string exposedName;
		public Object defaultValue;

		/// <summary>
		/// The object the table holds under exposedName, else the default value.
		/// </summary>
		public T Resolve(IExposedPropertyTable resolver)
		{
			if (resolver != null)
			{
				var value = resolver.GetReferenceValue(exposedName, out var valid);
				if (valid) return value as T;
			}
			return defaultValue as T;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) {}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) {}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
	}
}
