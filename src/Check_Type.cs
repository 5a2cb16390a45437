/*
 * Lists seven byte-backed check kinds; only Boolean has an explicit value, and the others count
 * upward from one.
 */
using System;

namespace StarForce
{
    public enum Check_Type : byte
    {
        Boolean = 0,
        EqualToReference,
        GreaterThanReference,
        LessThanReference,
        Between,
        EqualToString,
        IsEmpty
    }
}
