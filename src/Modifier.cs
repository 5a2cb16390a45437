/*
 * Lists four byte-backed modifier choices counted from zero, with None as the default.
 */
using UnityEngine;

namespace StarForce
{
    public enum Modifier : byte
    {
        None,
        ToUppercase,
        ToLowercase,
        Custom
    }
}
