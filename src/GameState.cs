/*
 * Names the game's phases: start, running, paused and ended.
 */
using UnityEngine;

public enum GameState
{
    Start,
    Running,
    Pause,
    EndGame,
}
