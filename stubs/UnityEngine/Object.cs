// Stand-in for the Unity engine, not the engine: objects with the engine's null, and the part of
// its serializer that the game's code relies on. Written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private bool _destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// A destroyed object equals null, as in the engine.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object obj) => obj is not null && !obj._destroyed;

		public override bool Equals(object other) => other is Object obj && this == obj;

		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public override string ToString() => name;

		/// <summary>
		/// Destroys at once (the engine waits for the end of the frame).
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!obj) return;
			obj.OnDestroyed();
			obj._destroyed = true;
		}

		internal virtual void OnDestroyed() {}

		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject gameObject) return (T)(Object)gameObject.Clone();
			if (original is Component component)
			{
				var index = component.gameObject.Components.IndexOf(component);
				return (T)(Object)component.gameObject.Clone().Components[index];
			}
			throw new NotSupportedException("The stand-in instantiates GameObjects and components only.");
		}

		/// <summary>
		/// The live T components on active GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var gameObject in GameObject.Scene)
				if (gameObject.activeSelf) found.AddRange(gameObject.Components.OfType<T>());
			return found.ToArray();
		}

		/// <summary>
		/// The first live T on an active GameObject, or null.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			var found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// What the engine's serializer does: a serialized field (public, or [SerializeField]) of a
		// List<> or a [Serializable] class is never left null.
		internal static bool IsSerialized(FieldInfo field) =>
			!field.IsStatic && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false));

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (; type != null && type != typeof(Object); type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(field)) yield return field;
		}

		internal static object CreateSerialized(Type type, int depth = 0)
		{
			var value = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			FillSerializedFields(value, depth);
			return value;
		}

		internal static void FillSerializedFields(object target, int depth = 0)
		{
			foreach (var field in SerializedFields(target.GetType()))
			{
				var type = field.FieldType;
				if (field.GetValue(target) != null) continue;
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					field.SetValue(target, Activator.CreateInstance(type));
				else if (type.IsClass && !type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0
				         && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && depth < 10)
					field.SetValue(target, CreateSerialized(type, depth + 1));
			}
		}

		private static readonly Dictionary<(Type, string), MethodInfo> _messages = new();

		/// <summary>
		/// Calls a message the object's class defines (Awake, OnEnable, Update...), as the engine does.
		/// </summary>
		internal static void SendMessage(object target, string message)
		{
			var key = (target.GetType(), message);
			if (!_messages.TryGetValue(key, out var method))
			{
				for (var type = target.GetType(); method == null && type != null; type = type.BaseType)
					method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				_messages[key] = method;
			}
			method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			FillSerializedFields(asset);
			asset.name = typeof(T).Name;
			return asset;
		}
	}
}
