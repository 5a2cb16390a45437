/*
 * Declares the loading page's model, which adds no state or actions.
 */
using UnityEngine;
using GameFramework.Event;
using UnityGameFramework.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce
{
    public class LoadingPageModel : UGuiFormModel<LoadingPage, LoadingPageModel>
    {
    }
}
