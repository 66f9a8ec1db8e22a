using UnityEngine;

/// <summary>
/// Implicit values 0 to 9 follow declaration order, so new kinds go at the end.
/// </summary>
public enum EPoorAssEnemyEncounterTypes
{
    one_swarmer,          // Super simple swarmer crossing thing
    redstar_group_small,
    redstar_and_swarmers,
    redstar_group_large,      
              
    // Didn't have time to finish the wave generation with these
    bone_sat_small,
    bone_sat_and_redstar,
    redstar_and_heart,
    bone_sat_and_heart,
    zeppelin,
    zeppelin_and_more,
}
