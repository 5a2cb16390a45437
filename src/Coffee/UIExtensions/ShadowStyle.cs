/*
 * Lists five shadow styles, with None first so a default-initialized ShadowStyle means no shadow.
 */
using SpringGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Shadow style.
    /// </summary>
    public enum ShadowStyle
    {
        None,
        Shadow,
        Outline,
        Outline8,
        Shadow3,
    }
}
