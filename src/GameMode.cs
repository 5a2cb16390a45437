/*
 * Defines one game mode, Survival, fixed at zero, so it is also the default value.
 */
using GameFramework;
using UnityEngine;

namespace StarForce
{
    public enum GameMode
    {
        Survival = 0,
    }
}
