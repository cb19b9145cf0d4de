// Stand-in for the Unity engine, not the engine: a flat scene of GameObjects (no hierarchy, so a
// transform's local position is its position) and the messages the engine sends to components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> Scene = new();
		internal readonly List<Component> Components = new();
		private readonly HashSet<Component> _awoken = new();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			activeSelf = true;
			Scene.Add(this);
			AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; }

		public int layer { get; set; }

		public Transform transform => (Transform)Components.Find(c => c is Transform);

		public T GetComponent<T>() => (T)(object)Components.Find(c => c is T);

		/// <summary>
		/// Fills the serialized fields as the serializer would; Awake and OnEnable follow when the
		/// object is active. A Transform added to an object replaces the one it has (RectTransform).
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T), true);
			component.Owner = this;
			FillSerializedFields(component);
			var index = component is Transform ? Components.FindIndex(c => c is Transform) : -1;
			if (index >= 0) Components[index] = component;
			else Components.Add(component);
			if (activeSelf) Enable(component);
			return component;
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			foreach (var component in Components.ToArray())
			{
				if (value) Enable(component);
				else Disable(component);
			}
		}

		private void Enable(Component component)
		{
			if (_awoken.Add(component)) SendMessage(component, "Awake");
			SendMessage(component, "OnEnable");
		}

		private void Disable(Component component)
		{
			Coroutine.StopAll(component);
			if (_awoken.Contains(component)) SendMessage(component, "OnDisable");
		}

		internal void DestroyComponent(Component component)
		{
			if (activeSelf) Disable(component);
			if (_awoken.Contains(component)) SendMessage(component, "OnDestroy");
			Components.Remove(component);
		}

		internal override void OnDestroyed()
		{
			foreach (var component in Components.ToArray()) Destroy(component);
			Scene.Remove(this);
		}

		internal void Update()
		{
			foreach (var component in Components.ToArray())
				if (activeSelf && component) SendMessage(component, "Update");
		}

		/// <summary>
		/// Copies the serialized fields of every component; references to this object or its
		/// components point at the clone's.
		/// </summary>
		internal GameObject Clone()
		{
			var clone = new GameObject(name + "(Clone)") { layer = layer, activeSelf = false };
			clone.Components.Clear();
			var map = new Dictionary<Object, Object> { [this] = clone };
			foreach (var component in Components)
			{
				var copy = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.Owner = clone;
				clone.Components.Add(copy);
				map[component] = copy;
			}
			foreach (var component in Components)
				foreach (var field in SerializedFields(component.GetType()))
				{
					var value = field.GetValue(component);
					field.SetValue(map[component], value is Object obj && map.TryGetValue(obj, out var mapped) ? mapped : value);
				}
			clone.SetActive(activeSelf);
			return clone;
		}
	}

	public class Component : Object
	{
		internal GameObject Owner;

		public GameObject gameObject => Owner;

		public Transform transform => Owner.transform;

		public override string name { get => Owner.name; set => Owner.name = value; }

		internal override void OnDestroyed() => Owner.DestroyComponent(this);
	}

	public class Behaviour : Component {}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
	}

	public class Transform : Component
	{
		[field: SerializeField] public Vector3 position { get; set; }

		public Vector3 localPosition { get => position; set => position = value; }
	}

	public sealed class RectTransform : Transform {}
}
