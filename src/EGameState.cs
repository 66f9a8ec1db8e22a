/*
 * Lists the game's top-level states, from attract mode through menus, play and leaderboards.
 */
using UnityEngine;

public enum EGameState
{
    attract,
    main_menu,
    gameplay,
    paused,
    gameover,
    enter_name,
    leaderboards,
    options,
}
