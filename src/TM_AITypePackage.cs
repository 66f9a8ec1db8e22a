using UnityEngine;

public enum EAICombatMovementBehavior
{ 
    stay_near_ally, // star_sucker_movement_types etc
    stay_near_anchor_point,
    go_ham,
    destroy_landmarks,
}

public enum ECreatureAIState
{
    chillin,            // Stay still, do nothing until AICooldown runs back to zero or certain things happen
    aimless_wander,     // Slowly drift around

    // BUILDER behaviors
    looking_for_work,   // Goes off and looks for constructable tiles (that it can see)
    moving_to_work,     // Moving to a job it found
    working,            // Performing a job it found!
    celebrating,        // Having completed a job, does various fun celebratory nonsense

    fleeing,            // Fleeing from the player/Watburger
    chasing,            // Doing pathfinding animations until AICooldown reaches 0
}

// EFaction
// Defines which creatures are enemies of each other
public enum EFaction
{
    player,
    enemy,
    neutral, // DonutSticks and Sharks

    /// <summary>
    /// Count of factions, not a faction. Keep it last so it equals the number of entries.
    /// </summary>
    MAX,
}
