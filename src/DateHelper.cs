/*
 * Declares six date-part selectors and a parameterless, void OnDateUpdate delegate type.
 */
using UnityEngine;

public enum DateType
{
    _year,
    _month,
    _day,
    _hour,
    _minute,
    _second
}

public delegate void OnDateUpdate();
