/*
 * Declares a framework component with no fields or methods of its own.
 */
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
namespace StarForce
{
    public class HandWirteComponent : GameFrameworkComponent
    {
    }
}
