using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Rentetor.MetalSlug.Characters
{
	/// <summary>
	/// Named animations, loaded by address.
	/// </summary>
	public class CharacterAnimationsTable : RentetorScriptableObject
	{
		[SerializeField] private List<CharacterAnimation> _anims;

		private static readonly Dictionary<string, AsyncOperationHandle<CharacterAnimationsTable>> _handleLoads = new();

		public static AsyncOperationHandle<CharacterAnimationsTable> LoadAsync(string id) => Addressables.LoadAssetAsync<CharacterAnimationsTable>(id);

		/// <summary>
		/// The table that handles read, loaded at once on their first use and kept.
		/// </summary>
		internal static CharacterAnimationsTable Get(string id)
		{
			if (!_handleLoads.TryGetValue(id, out var load) || load.WaitForCompletion().IsNull())
				_handleLoads[id] = load = LoadAsync(id);
			return load.WaitForCompletion();
		}

		/// <summary>
		/// The animation with that name, or null.
		/// </summary>
		public CharacterAnimation GetAnim(string animName) => _anims.Find(a => a.AnimName == animName);
	}
}
