// Stand-in for the Unity engine, not the engine: coroutines resumed once a frame, and the host's
// loop that advances frames (EngineLoop is the stand-in's own surface, not an engine call).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Yielding null waits one frame, a yielded IEnumerator runs nested until it ends, and a yielded
	/// Coroutine is waited for.
	/// </summary>
	public sealed class Coroutine
	{
		private static readonly List<Coroutine> _running = new();
		private readonly MonoBehaviour _owner;
		private readonly Stack<IEnumerator> _stack = new();
		private Coroutine _waitingFor;

		private Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}

		internal bool IsDone => _stack.Count == 0;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine(owner, routine);
			_running.Add(coroutine);
			coroutine.Resume();
			return coroutine;
		}

		internal static void StopAll(Component owner)
		{
			foreach (var coroutine in _running.ToArray())
				if (ReferenceEquals(coroutine._owner, owner)) coroutine.Stop();
		}

		internal static void ResumeAll()
		{
			foreach (var coroutine in _running.ToArray())
				if (!coroutine.IsDone) coroutine.Resume();
		}

		private void Stop()
		{
			_stack.Clear();
			_running.Remove(this);
		}

		private void Resume()
		{
			if (_waitingFor != null && !_waitingFor.IsDone) return;
			_waitingFor = null;
			try
			{
				while (_stack.Count > 0)
				{
					var routine = _stack.Peek();
					if (!routine.MoveNext())
					{
						_stack.Pop();
						continue;
					}
					switch (routine.Current)
					{
						case IEnumerator nested:
							_stack.Push(nested);
							continue;
						case Coroutine other when !other.IsDone:
							_waitingFor = other;
							return;
						case Coroutine:
							continue;
						default:
							return;
					}
				}
			}
			catch
			{
				Stop();
				throw;
			}
			_running.Remove(this);
		}
	}

	public static class EngineLoop
	{
		/// <summary>
		/// Advances one frame: sets Time.deltaTime, calls Update on the active objects, then resumes
		/// the coroutines.
		/// </summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.deltaTime = deltaTime;
			Time.frameCount++;
			foreach (var gameObject in GameObject.Scene.ToArray())
				if (gameObject) gameObject.Update();
			Coroutine.ResumeAll();
		}

		public static void Steps(int count, float deltaTime = 1f / 60f)
		{
			for (var i = 0; i < count; i++) Step(deltaTime);
		}

		/// <summary>
		/// Destroys every object of the scene, and with them their coroutines.
		/// </summary>
		public static void Clear()
		{
			foreach (var gameObject in GameObject.Scene.ToArray()) Object.Destroy(gameObject);
		}
	}
}
