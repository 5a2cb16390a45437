/*
 * Lists three inspector display modes numbered zero to two, each tagged with a HeaderAttribute
 * carrying its own name.
 */
using UnityEngine;

namespace StarForce
{
    public enum InspectorDiplayMode
    {
        [HeaderAttribute("AlwaysEnabled")]
        AlwaysEnabled = 0,

        [HeaderAttribute("DisabledInPlayMode")]
        DisabledInPlayMode = 1,

        [HeaderAttribute("EnabledInPlayMode")]
        EnabledInPlayMode = 2
    }
}
