using System;
using UnityEngine;


/// <summary>
/// Serializable with implicit values 0 to 4, so reordering changes what stored fields mean.
/// </summary>
[Serializable]
public enum EShepAnimBehavior
{
    // single frame and play-through-then-stop for decals, finite-time animations, projectile death splats, etc
    loop_idle,

    play_once,
    play_once_and_hide,
    play_once_and_destroy,
    
    play_once_then_idle,

}
