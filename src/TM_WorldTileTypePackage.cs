using UnityEngine;

// For atlas generation... I need to know how to convert between textures and tiles, I figure this is a sure-fire way to do so
// (package the ETileTypes with the ETextureIDs, then build a TM_StaticTileTex that has a full TM_TileType set)
public enum ETextureID
{
    /// <summary>
    /// -1 marks no texture and lies outside every range below.
    /// </summary>
    bad_value = -1,

    /// <summary>
    /// Min and max pairs are inclusive: bottom_edge spans 4 to 7, four variants, and water_alt
    /// spans 17 to 19, three.
    /// </summary>
    bottom_edge = 4,      // First bottom edge
    bottom_edge_max = 7,

    grass_below = 8,      // First grass below
    grass_below_max = 11,

    empty_space = 12,

    grass = 13,           // Main normal grass
    grass_alt_min = 14,   // Alternate grass types (min and max) where extra features are random
    grass_alt_max = 15,

    water = 16,           // Main normal water
    water_alt_min = 17,   // Alternate water types (min and max) where extra features are random
    water_alt_max = 19,

    water_top_min = 20,
    water_top_max = 23,   // Max water top type
}

public enum ETerrainType
{
    empty_space,
    grass,
    water,
    edge, // vertical edge usually, regular top edge gets bottom type overlaid
    bottom_edge,
    water_top_edge, 
    
    /// <summary>
    /// Count of terrain kinds (6), not a kind. Keep it last.
    /// </summary>
    MAX
}
