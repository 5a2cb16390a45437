/*
 * Holds the login form's bound user name and password and routes the register, forgot-password and
 * login buttons.
 */
using UnityEngine;
using GameFramework.Event;
using UnityGameFramework.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce
{
    public class LoginPageModel : UGuiFormModel<LoginPage, LoginPageModel>
    {
						/// <summary>
						/// Each value pairs a readonly Property field with a plain property that
						/// reads and writes through it.
						/// </summary>
						public Property<string> UserNameProperty
			{
				get { return _privateUserNameProperty; }
			}
			public string UserName
			{
				get { return _privateUserNameProperty.GetValue(); }
				set { _privateUserNameProperty.SetValue(value); }
			}
			private readonly Property<string> _privateUserNameProperty = new Property<string>();
			public Property<string> PasswordProperty
			{
				get { return _privatePasswordProperty; }
			}
			public string Password
			{
				get { return _privatePasswordProperty.GetValue(); }
				set { _privatePasswordProperty.SetValue(value); }
			}
			private readonly Property<string> _privatePasswordProperty = new Property<string>();


		/// <summary>
		/// Opens the register page with the login page as userData; ForgetPwd does the same for the
		/// forgot-password page.
		/// </summary>
		public void Register()
        {
			GameEntry.UI.OpenUIForm(UIFormId.RegisterPage,Page);
        }

		public void ForgetPwd()
        {
			GameEntry.UI.OpenUIForm(UIFormId.ForgetPasswordPage, Page);
		}

		
        public void Login()
        {
			Page.Login();
		}
    }
}
