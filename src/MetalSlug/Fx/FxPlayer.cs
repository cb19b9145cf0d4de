using System;
using System.Collections;
using System.Collections.Generic;
using Rentetor.Helpers.Coroutines;
using Rentetor.MetalSlug.Characters;
using Rentetor.MetalSlug.Weapons;
using UnityEngine;
using Rentetor.Tools;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Rentetor.MetalSlug.Fx
{
	/// <summary>
	/// Pooled settings for one effect; the Play methods free it to the static pool when they
	/// finish, so callers must not use it afterwards.
	/// </summary>
	public class FxConfig : IPoolable, IDisposable
	{
		public Vector3 worldPos;
		public string animName;
		public string instanceName;
		public bool flip;
		public int sortingOrder;
		public string sortingLayer = "Default"; //< sorting layer name (Unity only offers the SortingLayer picker in the editor, so it is stored as a string)
		public Material material;
		public int gameobjectLayer;
		public Vector3 endLerpPosition;
		public int lerpFrames;

		#region IPoolable
		public void Prepare() {}
		
		public void ResetElement()
		{
			worldPos = Vector3.zero;
			animName = null;
			instanceName = null;
			flip = false;
			sortingOrder = 0;
			sortingLayer = "Default";
			material = null;
			gameobjectLayer = 0;
			endLerpPosition = Vector3.zero;
			lerpFrames = 0;
		}
		#endregion

		/// <summary>
		/// Return to pool once it has done its task (normally done automatically - don't call it if you use our <see cref="FxPlayer"/> tools.
		/// </summary>
		public void Dispose()
		{
			StaticPooler.Free(this);
		}
		
	}
	
	public class FxPlayer : MonoBehaviour
	{
		[SerializeField] private FxPooler _pooler;

		private static CharacterAnimationsTable _table;
		private static AsyncOperationHandle<CharacterAnimationsTable> _tableLoadOperation;
		private static bool _isLoadingTable;

		private static FxPlayer _instance;

		private void OnDestroy()
		{
			ReleaseTable();
		}

		//< use static Play methods (declared below)
		#region Play methods

		/// <summary>
		/// Plays a whole anim according to a given fx (the anim is FxConfig::animName).
		/// </summary>
		/// <param name="fx"></param>
		public static IEnumerator Play(FxConfig fx)
		{
			// Returns immediately when no FxPlayer is in the scene.
			var instance = GetInstance();
			if (instance.IsNull()) yield break; //< execution safety code
			yield return instance.PlayAnim(fx);
		}
		
		/// <summary>
		/// Will play the <see cref="Play"/> routine after a given tick delay.
		/// </summary>
		/// <param name="fx"></param>
		/// <param name="playAfterFrameCount"></param>
		public static IEnumerator PlayAfter(FxConfig fx, int playAfterFrameCount)
		{
			yield return Tick.WaitForFrames(playAfterFrameCount);
			yield return Play(fx);
		}

        /// <summary>
        /// Plays the fx routines in parallel.
        /// </summary>
        /// <param name="fxs"></param>
        public static IEnumerator PlayParallel(params FxConfig[] fxs)
        {
            // Copies the arguments into a pooled list that is returned when the routine ends.
            using var _ = fxs.Pool(out var pooledFxs);

            yield return PlayParallel(pooledFxs);
        }
        
        public static IEnumerator PlayParallel(IEnumerable<FxConfig> fxs)
        {
            using var _ = fxs.Pool(out var pooledFxs);

            yield return PlayParallel(pooledFxs);
        }

        public static IEnumerator PlayParallel(List<FxConfig> fxs)
        {
            using var _ = PoolableList<WaitForRentetorCoroutine>.Pool(out var routines);

            // Every effect is started before any is waited on, so they all play together.
            foreach (var fx in fxs) Play(fx).StartAndAddRoutine(routines);
            
            // Completes only when the last effect has finished.
            yield return routines.WaitForRoutines();
        }

        /// <summary>
        /// This is meant for previewing in our editor tools. Will get the first image of in <see cref="OrientedMsAnimation.Sprites"/>.
        /// </summary>
        public static Sprite EditorPreview(FxConfig fx)
        {
	        return _table.GetAnim(fx.animName)
	                     ?.GetOrientedAnim(string.Empty, true)
	                     .Sprites
	                     .SafeGet(0);
        }

        /// <summary>
        /// Releases any loaded table first, then loads the "fx" table; a call made while a load is
        /// in progress waits for that load and takes its result.
        /// </summary>
        public static IEnumerator LoadTable()
        {
	        ReleaseTable();

	        if (_isLoadingTable)
	        {
		        yield return _tableLoadOperation;
		        // This caller may resume before the one that started the load, so it sets the table too.
		        _table = _tableLoadOperation.Result;
		        yield break;
	        }
	        
	        _tableLoadOperation = CharacterAnimationsTable.LoadAsync("fx");
	        _isLoadingTable = true;
	        yield return _tableLoadOperation;
	        _isLoadingTable = false;
	        
	        _table = _tableLoadOperation.Result;
        }

        public static void ReleaseTable()
        {
	        if (_table != null)
	        {
		        // Only releases when a table was loaded, so the handle is never released twice.
		        Addressables.Release(_tableLoadOperation);
		        // have to explicitly set these after a release. From addressable api doc:
		        //
		        // IMPORTANT: This marks the operation handle invalid and invokes the Release function on the current operation.
		        // The current operation is Reset and goes back to invalid state.
		        // Callers should dispose of all copies of the operation handle given to them. These copies become invalid after this reset call.
		        _table = null;
	        }
        }

        public static OrientedMsAnimation GetAnimation(FxHandle fx)
        {
	        // Reads the table without loading it, so LoadTable must have completed.
	        return _table.GetAnim(fx.Get().animName)?.GetOrientedAnim(string.Empty, true);
        }

        public static IEnumerator Play(FxConfig fx, List<Sprite> sprites)
		{
			var instance = GetInstance();
			if (instance.IsNull()) yield break;
			yield return instance.PlayAnim(fx, sprites);
		}
		
		public static IEnumerator PlayAndLerp(FxConfig fx, int playAfterFrameCount = 0) => PlayAndLerp(fx, null, playAfterFrameCount);
		
		public static IEnumerator PlayAndLerp(FxConfig fx, List<Sprite> overrideAnim, int playAfterFrameCount = 0)
		{
			var player = GetInstance();
			if (player.IsNull()) yield break;
			// The delay is waited after the player lookup and before a pooled instance is taken.
			yield return Tick.WaitForFrames(playAfterFrameCount);
			yield return player.PlayAnimAndLerp(fx, overrideAnim);
		}
		#endregion

		#region IEnumerator methods
		/// <summary>
		/// Loads the table if needed, then plays the anim named in the fx on a pooled instance.
		/// </summary>
		/// 
		/// <returns></returns>
		private IEnumerator PlayAnim(FxConfig fx)
		{
			// Loads the table lazily on the first play.
			if (_table == null) yield return LoadTable();
			var anim = _table.GetAnim(fx.animName)?.GetOrientedAnim(string.Empty, true);

			var instance = _pooler.Get();
			var prevName = instance.name;
			// Appends the instance name while playing and restores it afterwards, so repeated
			// plays don't keep growing the name.
			instance.name += " " + fx.instanceName;
			yield return instance.PlayRoutine(anim, fx);
			instance.name = prevName;
			_pooler.Free(instance);
			
			//< fx.Dispose
			StaticPooler.Free(fx);
			yield return null;
		}
		
		private IEnumerator PlayAnim(FxConfig fx, List<Sprite> anim)
		{
			var instance = _pooler.Get();
			var prevName = instance.name;
			instance.name += " " + fx.instanceName;
			yield return instance.PlayRoutine(anim, fx);
			instance.name = prevName;
			_pooler.Free(instance);
			
			//< fx.Dispose
			StaticPooler.Free(fx);
			yield return null;
		}

		private IEnumerator PlayAnimAndLerp(FxConfig fx, List<Sprite> overrideAnim)
		{
			var instance = _pooler.Get();
			var prevName = instance.name;
			instance.name += " " + fx.instanceName;

			// With no override frames, the animation is read from the table, loaded on first use
			// as in PlayAnim.
			if (overrideAnim == null)
			{
				if (_table == null) yield return LoadTable();
				var anim = _table.GetAnim(fx.animName)?.GetOrientedAnim(string.Empty, true);
				yield return instance.PlayAndLerpRoutine(anim, fx);
			}
			else
			{
				yield return instance.PlayAndLerpRoutine(overrideAnim, fx);
			}
			
			instance.name = prevName;
			_pooler.Free(instance);
			
			//< fx.Dispose
			StaticPooler.Free(fx);
			yield return null;
		}
		#endregion
		
		/// <summary>
		/// Caches the first FxPlayer found in the scene and searches again if it was destroyed.
		/// </summary>
		private static FxPlayer GetInstance()
		{
			if (_instance.IsNull())
			{
				_instance = FindObjectOfType<FxPlayer>();
			}

			return _instance;
		}

		#region Pooler
		[Serializable] private class FxPooler : BehaviourPooler<FxInstance> { private FxPooler(int count) : base(count) {} }
		#endregion
	}
}
