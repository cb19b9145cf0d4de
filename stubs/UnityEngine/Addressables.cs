// Stand-in for Unity's Addressables, not the package: assets that the host registers by address,
// loaded in the frame after the load is asked for.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
	public static class Addressables
	{
		private static readonly Dictionary<object, Object> _assets = new();

		/// <summary>
		/// The stand-in's own surface: what the build would hold under an address.
		/// </summary>
		public static void Register(object key, Object asset) => _assets[key] = asset;

		public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : Object
		{
			_assets.TryGetValue(key, out var asset);
			return new AsyncOperationHandle<T>(asset as T);
		}

		public static void Release<T>(AsyncOperationHandle<T> handle) => handle.Release();
	}

	public class AssetReferenceAtlasedSprite
	{
		public AssetReferenceAtlasedSprite(string guid) => AssetGUID = guid;

		public string AssetGUID { get; }

		public override string ToString() => AssetGUID;
	}
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	/// <summary>
	/// Done from the frame after it was made; yielded, it waits until then. A released handle has no
	/// result.
	/// </summary>
	public struct AsyncOperationHandle<T> : IEnumerator
	{
		private readonly Operation _operation;

		internal AsyncOperationHandle(T result) => _operation = new Operation { Result = result, Frame = Time.frameCount };

		public bool IsDone => _operation == null || Time.frameCount > _operation.Frame;

		public T Result => IsDone && _operation != null ? _operation.Result : default;

		/// <summary>
		/// Completes the load at once.
		/// </summary>
		public T WaitForCompletion()
		{
			if (_operation != null) _operation.Frame = -1;
			return Result;
		}

		internal void Release()
		{
			if (_operation != null) _operation.Result = default;
		}

		object IEnumerator.Current => null;

		bool IEnumerator.MoveNext() => !IsDone;

		void IEnumerator.Reset() {}

		private sealed class Operation
		{
			public T Result;
			public int Frame;
		}
	}
}
