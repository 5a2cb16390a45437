/*
 * Declares two enums: a calendar type, Day or Month, and a display type, Standard or Chinese.
 */
using UnityEngine;

namespace SpringGUI
{
    public enum E_CalendarType
    {
        Day,
        Month
    }

    public enum E_DisplayType
    {
        Standard,//标准显示格式
        Chinese,//中文显示格式
    }
}
