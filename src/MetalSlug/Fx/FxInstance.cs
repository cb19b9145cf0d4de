/*
 * Shows one pooled fx sprite animation. Each play routine first applies the FxConfig to the
 * renderer and transform: flip, sorting, material, position and layer. It then starts the anim
 * player once and waits as many frames as there are sprites. The sprite-list overloads load the
 * frames into this instance's own cached animation first. The lerp variants also run a coroutine
 * that moves the transform from worldPos to endLerpPosition. ResetElement clears the renderer and
 * stops ticking when the pool takes the instance back.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.MetalSlug.Characters;
using UnityEngine;
using Rentetor.Helpers.Coroutines;
using Rentetor.Tools;

namespace Rentetor.MetalSlug.Fx
{
	internal class FxInstance : MonoBehaviour, IPoolable
	{
		[SerializeField] private SpriteRenderer _renderer;
		[SerializeField] private CharacterAnimPlayer _animPlayer;
		[SerializeField] private Material _defaultMaterial;

		private OrientedMsAnimation _anim;

		private OrientedMsAnimation Anim //< cached per fx instance, so that instances never share the same animation
		{
			get => _anim ??= new OrientedMsAnimation(null);
		}

		private void OnDestroy()
		{
			// Drops the lazily built animation so a destroyed instance keeps no reference to its
			// frames.
			_anim = null;
		}

		internal IEnumerator PlayRoutine(OrientedMsAnimation anim, FxConfig config)
		{
			if (anim == null) yield break;

			_renderer.flipX = config.flip;
			_renderer.sortingLayerName = config.sortingLayer;
			_renderer.sortingOrder = config.sortingOrder;
			// A null config material falls back to the serialized default, so a reused instance
			// never keeps the previous fx's material.
			_renderer.material = config.material.IsNotNull() ? config.material : _defaultMaterial;
			transform.position = config.worldPos;

			gameObject.layer = config.gameobjectLayer;
			_animPlayer.InitTick();
			_animPlayer.PlayOnce(anim, config.flip);
			// The wait assumes one frame per sprite, so the routine ends when the animation does.
			yield return Tick.WaitForFrames(anim.Sprites.Count);
		}
		
		internal IEnumerator PlayRoutine(List<Sprite> anim, FxConfig config)
		{
			if (anim.IsNullOrEmpty()) yield break;

			// Clearing first ensures no frames from the previous play remain before Synchronize
			// fills the cached animation from the given list.
			Anim.Sprites.Clear();
			Anim.Sprites.Synchronize(anim);

			_renderer.flipX = config.flip;
			_renderer.sortingLayerName = config.sortingLayer;
			_renderer.sortingOrder = config.sortingOrder;
			_renderer.material = config.material.IsNotNull() ? config.material : _defaultMaterial;
			transform.position = config.worldPos;

			gameObject.layer = config.gameobjectLayer;
			_animPlayer.InitTick();
			_animPlayer.PlayOnce(Anim, config.flip);
			yield return Tick.WaitForFrames(anim.Count);
		}

		internal IEnumerator PlayAndLerpRoutine(OrientedMsAnimation anim, FxConfig config)
		{
			if (anim == null) yield break;

			_renderer.flipX = config.flip;
			_renderer.sortingLayerName = config.sortingLayer;
			_renderer.sortingOrder = config.sortingOrder;
			_renderer.material = config.material.IsNotNull() ? config.material : _defaultMaterial;
			transform.position = config.worldPos;
			gameObject.layer = config.gameobjectLayer;
			
			int lerpFrames = config.lerpFrames;
			// The routine waits for whichever is longer, the animation or the movement. For
			// example, 6 sprites with 10 lerp frames waits 10 frames.
			int timingFrames = Mathf.Max(anim.Sprites.Count, lerpFrames);
			Vector3 startPosition = config.worldPos;
			Vector3 endPosition = config.endLerpPosition;

			_animPlayer.InitTick();
			_animPlayer.PlayOnce(anim, config.flip);
			WaitForRentetorCoroutine routine = CoroutineHelper.StartCoroutine(LerpTransform(transform, startPosition, endPosition, lerpFrames));
			yield return Tick.WaitForFrames(timingFrames);
			// Waiting on the lerp coroutine afterwards ensures it has finished before the pool can
			// take the instance back.
			yield return routine;
		}
		
		internal IEnumerator PlayAndLerpRoutine(List<Sprite> anim, FxConfig config)
		{
			if (anim.IsNullOrEmpty()) yield break;

			Anim.Sprites.Clear();
			Anim.Sprites.Synchronize(anim);

			_renderer.flipX = config.flip;
			_renderer.sortingLayerName = config.sortingLayer;
			_renderer.sortingOrder = config.sortingOrder;
			_renderer.material = config.material.IsNotNull() ? config.material : _defaultMaterial;
			transform.position = config.worldPos;
			gameObject.layer = config.gameobjectLayer;
			
			int lerpFrames = config.lerpFrames;
			int timingFrames = Mathf.Max(anim.Count, lerpFrames);
			Vector3 startPosition = config.worldPos;
			Vector3 endPosition = config.endLerpPosition;
			_animPlayer.InitTick();
			_animPlayer.PlayOnce(Anim, config.flip);
			WaitForRentetorCoroutine routine = CoroutineHelper.StartCoroutine(LerpTransform(transform, startPosition, endPosition, lerpFrames));
			yield return Tick.WaitForFrames(timingFrames);
			yield return routine;
		}

		private IEnumerator LerpTransform(Transform transform, Vector3 startPosition, Vector3 endPosition, int lerpFrames)
		{
			int lerp = 0;
			while (lerp < lerpFrames)
			{
				// The pre-increment makes the first frame already move and the last land exactly
				// on the end. With 4 frames, t runs 0.25, 0.5, 0.75, 1. Zero or negative
				// lerpFrames never moves the transform.
				transform.position = Vector3.Lerp(startPosition, endPosition, (float)++lerp / lerpFrames);
				yield return Tick.WaitForFrames(1);
			}
		}
		

		#region IPoolable
		public void Prepare() {}

		public void ResetElement()
		{
			// Clearing the sprite keeps a pooled instance from showing its last frame while idle.
			_renderer.sprite = null;
			_renderer.sortingOrder = 0;
			_animPlayer.StopTick();
		}
		#endregion
	}
}
