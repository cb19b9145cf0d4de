/*
 * Timeline track bound to a CamShake, which reaches each clip's behaviour as playerData.
 */
using Rentetor.MetalSlug.Fx;
using UnityEngine.Timeline;

namespace Rentetor.Tools.Timelines
{
    [TrackColor(0.02745098f, 0.74509805f, 0.72156864f), TrackBindingType(typeof(CamShake))]
    [TrackClipType(typeof(CameraShakeClip))]
    public class CameraShakeTrack : TrackAsset
    {
    }
}
