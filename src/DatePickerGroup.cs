using System;
using UnityEngine;

/// <summary>
/// The date picker's wheels. The pages read the picked date from _selectTime, which starts at
/// today until the wheels are turned.
/// </summary>
public class DatePickerGroup : MonoBehaviour
{
    public static DateTime _selectTime = DateTime.Today;
}
