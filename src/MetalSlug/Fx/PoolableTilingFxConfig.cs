/*
 * Holds a pooled, direction-resolved setup for an effect laid down as repeated segments with an
 * optional tip, built by WeaponFxTable.TryGetTilingFxConfig and returned with Free.
 */
namespace Rentetor.MetalSlug.Fx
{
  using Rentetor.Tools;
  using UnityEngine;

  public class PoolableTilingFxConfig : IPoolable
  {
    public Vector3 offsetFromAttacker;
    public Vector3 tilingOffset;
    public Vector3 tipOffset;
    public int framesBeforeFire;
    public bool flipX;
    public FxHandle fx;
    public FxHandle tipFx;

    /// <summary>
    /// Segment 0, or any negative index, is placed from the attacker; every later segment uses the
    /// step, so i = 3 returns tilingOffset.
    /// </summary>
    public Vector3 GetOffset(int i)
    {
      if (i <= 0)
        return offsetFromAttacker;
      return tilingOffset;
    }

    public void Free()
    {
      StaticPooler<PoolableTilingFxConfig>.Free(this);
    }

    public void Prepare() { }

    public void ResetElement()
    {
      offsetFromAttacker = new Vector3();
      framesBeforeFire = 0;
      flipX = false;
      fx = null;
      tipFx = null;
    }
  }
}
