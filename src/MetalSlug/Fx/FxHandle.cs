/*
 * Builds pooled FxConfig records for an effect animation found under the "fx" table id. The
 * parameterless Get takes a config from StaticPooler and sets only its animation name, which is
 * null when no animation resolves. The overload also fills placement, sorting, material, layer and
 * lerp fields.
 */
using Rentetor.MetalSlug.Characters;
using System;
using UnityEngine;
using Rentetor.Tools;

namespace Rentetor.MetalSlug.Fx
{
    [Serializable]
    public class FxHandle : AnimHandle
    {
        public FxConfig Get()
        {
            var key    = GetAnim()?.AnimName;
            var config = StaticPooler<FxConfig>.Get();

            config.animName = key;

			return config; 
        }

		/// <summary>
		/// A call with no arguments binds to the parameterless Get, not to this overload with all
		/// defaults.
		/// </summary>
		public FxConfig Get(Vector3 worldPos = default, bool flip = false, int sortingOrder = 0, string sortingLayer = null, Material material = null, int gameobjectLayer = 0, Vector3 endLerpPosition = default, int lerpFrames = 0)
        {
			var config            = Get();
            config.worldPos       = worldPos;
            config.flip           = flip;
            config.sortingLayer   = sortingLayer;
            config.sortingOrder   = sortingOrder;
            config.material       = material;
			config.gameobjectLayer= gameobjectLayer;
			config.endLerpPosition= endLerpPosition;
			config.lerpFrames     = lerpFrames;

            return config;
		}

		protected override string GetTableId() => "fx";
	}
}
