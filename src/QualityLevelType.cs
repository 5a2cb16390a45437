/*
 * Six quality levels numbered zero to five, rising from Fastest to Fantastic.
 */
using UnityEngine;

namespace StarForce
{
    public enum QualityLevelType
    {
        Fastest = 0,
        Fast,
        Simple,
        Good,
        Beautiful,
        Fantastic,
    }
}
