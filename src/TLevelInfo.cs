using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct TLevelInfo
{
    /// <summary>
    /// Set from code and hidden in the inspector; only the asset is set by hand.
    /// </summary>
    [HideInInspector] public int location;
    public TextAsset asset;

    public TLevelInfo(int iLocation, TextAsset iAsset)
    {
        location = iLocation;
        asset = iAsset;
    }
}

/// <summary>
/// The levels of one location, in play order.
/// </summary>
[Serializable]
public struct TLocationInfo
{
    public int location;
    public List<TLevelInfo> levels;
}
