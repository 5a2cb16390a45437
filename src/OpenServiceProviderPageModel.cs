/*
 * Model type paired with OpenServiceProviderPage; it declares no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class OpenServiceProviderPageModel : UGuiFormModel<OpenServiceProviderPage, OpenServiceProviderPageModel>
    {
    }
}
