using System;
using Rentetor.Tools.ResourceHandling;

namespace Rentetor.MetalSlug.Characters
{
	/// <summary>
	/// Names one animation, by its name, of the table GetTableId names.
	/// </summary>
	[Serializable]
	public abstract class AnimHandle : IdHandle
	{
		public CharacterAnimation GetAnim() => CharacterAnimationsTable.Get(GetTableId())?.GetAnim(Id);

		public OrientedMsAnimation GetOrientedAnim() => GetAnim()?.GetOrientedAnim(string.Empty, true);

		protected abstract string GetTableId();
	}
}
