/*
 * Plays the assigned effect's oriented animation once on a character animation player whenever
 * this object is enabled, and stops that player ticking when it is disabled.
 */
using Rentetor.MetalSlug.Characters;
using UnityEngine;

namespace Rentetor.MetalSlug.Fx
{
    internal class FxAnimPlayer : MonoBehaviour
    {
        [SerializeField]
        private FxHandle _fx;
        [SerializeField]
        private bool _flip;

		[SerializeField]
		private CharacterAnimPlayer _player;

		private void OnEnable()
        {
            _player.PlayOnce(_fx.GetOrientedAnim(), false);
			_player.InitTick();
		}

        private void OnDisable()
        {
			_player.StopTick();
		}
    }
}
