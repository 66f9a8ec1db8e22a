using UnityEngine;

/// <summary>
/// Clockwise from north, so even values are orthogonal and odd values diagonal (MapGrid relies on
/// this).
/// </summary>
public enum ECompassDirection
{
    north,
    northeast,
    east,
    southeast,
    south,
    southwest,
    west,
    northwest,
    NUM_DIRECTIONS,
    MAX = NUM_DIRECTIONS,
}
