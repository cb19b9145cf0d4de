using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.MetalSlug.Characters
{
	/// <summary>
	/// Shows an animation's frames on its renderer, one a tick while it ticks; the last frame stays.
	/// </summary>
	public class CharacterAnimPlayer : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer _renderer;

		private OrientedMsAnimation _anim;
		private int _frame;
		private bool _ticking;

		public void PlayOnce(OrientedMsAnimation anim, bool flip)
		{
			_anim = anim;
			_frame = 0;
			_renderer.flipX = flip;
			_renderer.sprite = anim?.Sprites.SafeGet(0);
		}

		public void InitTick() => _ticking = true;

		public void StopTick() => _ticking = false;

		private void Update()
		{
			if (_ticking && _anim != null && _frame + 1 < _anim.Sprites.Count)
			{
				_renderer.sprite = _anim.Sprites[++_frame];
			}
		}
	}
}
