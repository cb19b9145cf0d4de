// Stand-in for Unity's Playables and Timeline, not the engine: the types the code uses. Nothing
// plays a timeline here; the host calls a behaviour's ProcessFrame as the timeline would.
using System;

namespace UnityEngine.Playables
{
	public struct FrameData {}

	public struct PlayableGraph
	{
		/// <summary>
		/// The stand-in has no scene table: exposed references resolve to their default values.
		/// </summary>
		public IExposedPropertyTable GetResolver() => null;
	}

	public abstract class PlayableAsset : ScriptableObject
	{
		public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
	}

	public class PlayableBehaviour
	{
		public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) {}

		public virtual void OnPlayableDestroy(Playable playable) {}
	}

	public struct Playable
	{
		internal PlayableNode Node;

		public double GetDuration() => Node.Duration;

		/// <summary>
		/// What the timeline sets from its clip.
		/// </summary>
		public void SetDuration(double duration) => Node.Duration = duration;
	}

	internal sealed class PlayableNode
	{
		public double Duration;
		public PlayableBehaviour Behaviour;
	}

	public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
	{
		private PlayableNode _node;

		public static ScriptPlayable<T> Create(PlayableGraph graph) => new() { _node = new PlayableNode { Behaviour = new T() } };

		public T GetBehaviour() => (T)_node.Behaviour;

		public static implicit operator Playable(ScriptPlayable<T> playable) => new() { Node = playable._node };

		public static explicit operator ScriptPlayable<T>(Playable playable) => new() { _node = playable.Node };
	}
}

namespace UnityEngine.Timeline
{
	[Flags]
	public enum ClipCaps
	{
		None = 0
	}

	public interface ITimelineClipAsset
	{
		ClipCaps clipCaps { get; }
	}

	public abstract class TrackAsset : ScriptableObject {}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TrackColorAttribute : Attribute
	{
		public TrackColorAttribute(float r, float g, float b) {}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TrackBindingTypeAttribute : Attribute
	{
		public TrackBindingTypeAttribute(Type type) {}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TrackClipTypeAttribute : Attribute
	{
		public TrackClipTypeAttribute(Type type) {}
	}
}
