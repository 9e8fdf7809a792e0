/*
 * Serialized asset that holds a map region as a center and a size in meters, together with a bit
 * array and a scraped texture. Min and Max are the center moved by minus and plus half the size,
 * and SizeLocation is their difference. FindCandidates always hands back a copy of the bits. It
 * returns an empty list when NoCandidate is set and otherwise searches the copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapDebugWinParameter : ScriptableObject
{
    public const int capturedRetinaScale_ = 2;

    [SerializeField]
    private bool noCandidate_;

    [SerializeField]
    private Location center_;
    public Vector2 sizeMeter_;

    public float capturedZoom_ = 16;

    [SerializeField]
    private ulong[] bits_;

    [SerializeField]
    private Texture2D scrapTexture_;

    public bool NoCandidate
    {
        get { return noCandidate_; }
    }

    public Location Center
    {
        get
        {
            return center_;
        }
        set
        {
            center_ = value;
        }
    }

    public Location Min
    {
        get
        {
            // e.g. sizeMeter_ (200, 100) moves the center by (-100, -50) meters.
            return Center.MovedMeterLocation(-sizeMeter_ / 2f);
        }
    }

    public Location Max
    {
        get
        {
            return Center.MovedMeterLocation(sizeMeter_ / 2f);
        }
    }

    public Location SizeLocation
    {
        get
        {
            return Max - Min;
        }
    }

    public bool HasBitData
    {
        get { return !bits_.IsNullOrEmpty(); }
    }

    public Texture2D ScrapTexture
    {
        get { return scrapTexture_; }
    }

    public ulong[] GetCopyBits()
    {
        // The copy lets callers change the result without touching the stored bits_.
        ulong[] bits = new ulong[bits_.Length];
        bits_.CopyTo(bits, 0);

        return bits;
    }

    public List<int> FindCandidates(int textureWidth, int textureHeight, int pixelInterval, out ulong[] bits)
    {
        // Out value is set before the NoCandidate check, so callers get the bits on both paths.
        bits = GetCopyBits();

        if (NoCandidate)
        {
            return new List<int>();
        }

        return PictureWork.FindCandidates(bits, textureWidth, textureHeight, pixelInterval);
    }

    public void SetBits(ulong[] bits)
    {
        // Stores the array reference itself, not a copy.
        this.bits_ = bits;
    }
}
