/*
 * Pairs an integer asset with minimum and maximum Vector2 percentages, all assigned by the
 * constructor.
 */
using UnityEngine;

public class DoorAsset
{
    public int asset;
    public Vector2 minPercent;
    public Vector2 maxPercent;

    public DoorAsset(int asset, Vector2 minPercent, Vector2 maxPercent)
    {
        this.asset = asset;
        this.minPercent = minPercent;
        this.maxPercent = maxPercent;
    }
}
