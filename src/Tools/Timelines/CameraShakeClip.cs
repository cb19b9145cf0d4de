/*
 * Timeline clip asset holding the shake settings and a list of exposed RectTransform references.
 * CreatePlayable resolves each reference against the graph's resolver, so scene objects are looked
 * up when the graph is built. It then passes the resolved list and the settings to a new
 * CameraShakeBehaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Rentetor.Tools.Timelines
{
    [System.Serializable]

    public class RectTransformObject
    {
        public ExposedReference<RectTransform> RectTransform;
    }

    public class CameraShakeClip : PlayableAsset, ITimelineClipAsset
    {
        public CameraShakeBehaviour Template = new();
        public System.Collections.Generic.List<RectTransformObject> RectTransformsObjects;
        public bool CamShakeActive;
        public bool RectShakeActive;
        public float CamShakeIntencity;
        public float RectShakeIntencity;

        /// <summary>
        /// Offers no clip capabilities, so the editor gives these clips no blending, looping or
        /// speed options.
        /// </summary>
        public ClipCaps clipCaps => ClipCaps.None;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var scriptPlayable = ScriptPlayable<CameraShakeBehaviour>.Create(graph);
            var behaviour = scriptPlayable.GetBehaviour();

            System.Collections.Generic.List<RectTransform> rectList = new();

            // A reference that fails to resolve adds a null entry to the list.
            RectTransformsObjects.ForEach(i => rectList.Add(i.RectTransform.Resolve(graph.GetResolver())));

            behaviour.SetData(rectList, CamShakeActive, RectShakeActive, CamShakeIntencity, RectShakeIntencity);

            return scriptPlayable;
        }
    }
}
