/*
 * Bindable entry points for the settings view, each forwarding straight to the page method of the
 * same name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityGameFramework.Runtime;
namespace StarForce
{
    public class SettingPageModel : UGuiFormModel<SettingPage,SettingPageModel>
    {
        public void OpenAgreePage()
        {
            Page.OpenAgreePage();
        }
        public void OpenCancelAccount()
        {
            Page.OpenCancelAccount();
        }
    }
}
