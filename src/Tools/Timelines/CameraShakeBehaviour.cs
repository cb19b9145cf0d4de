/*
 * Timeline behaviour that, on the first frame it processes, starts a camera shake on the bound
 * CamShake and a separate shake on each listed RectTransform. Both run as coroutines that outlive
 * the frame call. SetData runs when the clip builds the playable, storing the settings and each
 * panel's resting local position, which PerformRectShake later restores. The panel shake chains
 * random 0.02–0.1 second segments like CamShake does, but always on both axes. _firstFrame limits
 * the start to once per playable and is cleared when the playable is destroyed.
 */
using Rentetor.Helpers.Coroutines;
using Rentetor.MetalSlug.Fx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace Rentetor.Tools.Timelines
{
    [Serializable]
    public class CameraShakeBehaviour : PlayableBehaviour
    {
        private float _intencityCamShake;
        private float _intencityRectShake;
        private CamShake _camShake;
        private Dictionary<RectTransform, Vector3> _rectTransformsLocalPosition = new();
        private List<RectTransform> _rootRectTranform;
        private bool _firstFrame;
        private bool _camShakeActive;
        private bool _rectShakeActive;

        internal void SetData(List<RectTransform> rootRectTranform, bool camShakeActive, bool rectShakeActive, float camShakeIntencity, float rectShakeIntencity)
        {
            _rootRectTranform = rootRectTranform;
            _camShakeActive = camShakeActive;
            _rectShakeActive = rectShakeActive;
            _intencityCamShake = camShakeIntencity;
            _intencityRectShake = rectShakeIntencity;

            // A panel listed twice, or a second SetData, keeps the position it had first.
            _rootRectTranform.ForEach(i => _rectTransformsLocalPosition.TryAdd(i, i.localPosition));
        }

        public IEnumerator PerformRectShake(RectTransform rect, Vector3 initLocalPosition, float intensity, float duration)
        {

            var timer = 0f;

            while (timer < duration)
            {
                var step = UnityEngine.Random.Range(0.02f, 0.1f);
                yield return RectShake(rect, initLocalPosition, intensity, step);
                timer += step;
            }

            rect.localPosition = initLocalPosition;
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            // playerData is the track's CamShake binding. It is cached once non-null; while the
            // binding is null, the cast is retried each frame.
            if (_camShake == null)
            {
                _camShake = (CamShake)playerData;
            }

            if (!_firstFrame)
            {
                Debug.Log("Play Shake");

                // The whole clip length in seconds is handed to both shakes at once, since nothing
                // here updates them on later frames.
                var duration = (float)playable.GetDuration();

                // Outside play mode nothing starts, yet _firstFrame is still set below, so
                // entering play mode on the same playable will not start the shake.
                if (_camShakeActive && _camShake != null && Application.isPlaying)
                {
                    CoroutineHelper.StartCoroutine(_camShake.PerformShake(_intencityCamShake, duration, true, true));
                }

                if (_rectShakeActive && !_rootRectTranform.IsNullOrEmpty() && Application.isPlaying)
                {
                    // Each panel starts from the position recorded in SetData, not its current
                    // one, so it returns to where it was when the playable was built.
                    _rootRectTranform.ForEach(r => CoroutineHelper.StartCoroutine(PerformRectShake(r, _rectTransformsLocalPosition[r], _intencityRectShake, duration)));
                }

                _firstFrame = true;
            }

            base.ProcessFrame(playable, info, playerData);
        }

        public override void OnPlayableDestroy(Playable playable)
        {
            _firstFrame = false;
            base.OnPlayableDestroy(playable);
        }

        private IEnumerator RectShake(RectTransform rect, Vector3 initLocalPosition, float intensity, float duration)
        {
            // The normalized direction is scaled so that every segment ends exactly intensity
            // units from the rest position.
            var direction = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized * intensity;

            var timer = 0f;
            while (timer < duration)
            {
                yield return null;
                timer += Time.deltaTime;
                // Lerp clamps t to 1, so the final frame of a segment never passes the full
                // offset.
                var position = Vector3.Lerp(Vector3.zero, direction, timer / duration) + initLocalPosition;
                rect.localPosition = position;
            }
        }
    }
}
