/*
 * Settings page actions that open the agreement form and the account cancellation form; neither
 * passes user data nor closes this page.
 */
using GameFramework.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameFramework.Resource;
namespace StarForce
{
    public class SettingPage : UGuiFormPage<SettingPage,SettingPageModel>
    {

        public void OpenAgreePage()
        {
            GameEntry.UI.OpenUIForm(UIFormId.AgreementPage);

        }
        public void OpenCancelAccount()
        {
            GameEntry.UI.OpenUIForm(UIFormId.AccountOutPage);
        }
    }
}
