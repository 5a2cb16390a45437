/*
 * Holds the account and user id shown in the user center and forwards each of its buttons to the
 * page method of the same name. The model has no logic of its own beyond these bound properties
 * and calls.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class UserCenterPageModel : UGuiFormModel<UserCenterPage, UserCenterPageModel>
    {
        public Property<string> AccountProperty { get; } = new Property<string>();

        public string Account
        {
            get { return AccountProperty.GetValue(); }
            set { AccountProperty.SetValue(value); }
        }
        public Property<string> UserIdProperty { get; } = new Property<string>();

        public string UserId
        {
            get { return UserIdProperty.GetValue(); }
            set { UserIdProperty.SetValue(value); }
        }

        public void OpenSettingPage()
        {
            Page.OpenSettingPage();
        }
        public void OpenPaymentCodePage()
        {
            Page.OpenPaymentCodePage();
        }

        public void OpenExtensionPage()
        {
            Page.OpenExtensionPage();
        }

        public void OpenCloudBroadcastPage()
        {
            Page.OpenCloudBroadcastPage();
        }

        /// <summary>
        /// Delegates sign-out entirely to the page.
        /// </summary>
        public void LoginOut()
        {
            Page.LoginOut();
        }
    }
}
