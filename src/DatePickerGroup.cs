using System;
using UnityEngine;

/// <summary>
/// The date picker's wheels. The pages read the picked date from _selectTime; its default
/// (year 0001) means that nothing was picked yet.
/// </summary>
public class DatePickerGroup : MonoBehaviour
{
    public static DateTime _selectTime;
}
