/*
 * Shakes a transform by moving its local position toward random offsets, then returns it to a
 * resting position recorded in Awake. PerformShake runs as a coroutine. It chains short segments
 * produced by GoToRandomPosition until the planned segment lengths add up to the duration, then
 * restores the rest position. The static Shake helpers find an instance in the scene and delegate
 * to it. The optional callback fires on every frame of movement and once more at the end.
 */
using Rentetor.Tools.Timelines;
using System;
using System.Collections;
using UnityEngine;

namespace Rentetor.MetalSlug.Fx
{
    public class CamShake : MonoBehaviour
    {
        [SerializeField]
        private Values.BoolValueRef _activeOption;
        [SerializeField]
        private Transform _shakeRoot;

        private Vector3 _initialLocalPosition;

        /// <summary>
        /// Falls back to this component's own transform when _shakeRoot.IsNull() reports true.
        /// </summary>
        private Transform Root
        {
            get
            {
                if (!_shakeRoot.IsNull())
                {
                    return _shakeRoot;
                }

                return transform;
            }
        }

        private void Awake()
        {
            // Every segment offsets from this value and a finished shake restores it, so it must
            // be captured before any shake runs.
            _initialLocalPosition = Root.localPosition;
        }

        public IEnumerator PerformShake(float intensity, float duration, bool xAxis, bool yAxis, bool force = false, Action callback = null)
        {
            // When the option is off, the shake is skipped unless force is set, and the callback
            // is not invoked at all.
            if (!_activeOption && !force)
            {
                yield break;
            }

            var timer = 0f;

            while (timer < duration)
            {
                var step = UnityEngine.Random.Range(0.02f, 0.1f);
                yield return GoToRandomPosition(intensity, step, xAxis, yAxis, callback);
                // The timer advances by the planned step, not the measured time. For example, with
                // a duration of 0.3 and steps of 0.05, 0.1, 0.1 and 0.08, four segments run,
                // totalling 0.33.
                timer += step;
            }

            Root.localPosition = _initialLocalPosition;
            callback?.Invoke();
        }

        public static IEnumerator Shake(float intensity, float duration)
        {
            return Shake(intensity, duration, xAxis: true, yAxis: true);
        }

        public static IEnumerator Shake(float intensity, float duration, bool xAxis, bool yAxis)
        {
            var shake = FindObjectOfType<CamShake>();
            yield return shake.PerformShake(intensity, duration, xAxis, yAxis);
        }

        public static IEnumerator ShakeX(float intensity, float duration)
        {
            return Shake(intensity, duration, xAxis: true, yAxis: false);
        }

        public static IEnumerator ShakeY(float intensity, float duration)
        {
            return Shake(intensity, duration, xAxis: false, yAxis: true);
        }

        private IEnumerator GoToRandomPosition(float intensity, float duration, bool xAxis, bool yAxis, Action callback)
        {
            var x = xAxis ? UnityEngine.Random.Range(-1f, 1f) : 0;
            var y = yAxis ? UnityEngine.Random.Range(-1f, 1f) : 0;

            // With one axis off, the offset lies only along the other axis at full intensity. With
            // both off, the vector is zero and the root stays at rest.
            var direction = new Vector2(x, y).normalized * intensity;

            var timer = 0f;
            while (timer < duration)
            {
                yield return null;
                timer += Time.deltaTime;
                // Lerp clamps t to 1, so a frame that overshoots the segment still lands exactly
                // on the full offset.
                var position = Vector3.Lerp(Vector3.zero, direction, timer / duration) + _initialLocalPosition;
                Root.localPosition = position;
                callback?.Invoke();
            }
        }
    }
}
