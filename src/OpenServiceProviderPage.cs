/*
 * Declares a page bound to OpenServiceProviderPageModel with no behaviour of its own beyond its
 * base class.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class OpenServiceProviderPage : UGuiFormPage<OpenServiceProviderPage, OpenServiceProviderPageModel>
    {
    }
}
