/*
 * Drives the login screen. On open it may show the first-run page, restores a saved account name
 * and password into the model, and subscribes to web-request and registration events. Login posts
 * the credentials to login, and a successful reply stores the returned sign and user details,
 * opens the main page, starts the MQTT client and closes this form. A RegisterEvent fills in newly
 * registered credentials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameFramework.Event;
using UnityGameFramework.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GameFramework;
using GameFramework.Entity;

namespace StarForce
{
    public class LoginPage : UGuiFormPage<LoginPage, LoginPageModel>
    {
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

			// The first-run page opens when FirstShow is absent, which also stores it as true, or
			// when it is stored as true, so it shows on each open until the setting becomes false.
			if (!GameEntry.Setting.HasSetting("FirstShow"))
			{   // 第一次登录提示绑定
				GameEntry.Setting.SetBool("FirstShow", true);
				GameEntry.UI.OpenUIForm(UIFormId.FristShowPage, this);
			}
			else
			{
				if (GameEntry.Setting.GetBool("FirstShow"))
				{
					GameEntry.UI.OpenUIForm(UIFormId.FristShowPage, this);
				}
			}

			if (GameEntry.Setting.HasSetting("NameID"))
			{	// 保存账号密码
				Model.UserName = GameEntry.Setting.GetString("NameID");
			}
			if (GameEntry.Setting.HasSetting("PassWord"))
			{	// 保存账号密码
				Model.Password = GameEntry.Setting.GetString("PassWord");
			}

			
			GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
			GameEntry.Event.Subscribe(RegisterEvent.EventId, OnRegister);

			AndroidStatus.statusBarState = AndroidStatus.States.Visible;
		}
		System.Collections.IEnumerator GetImage(string url)
		{
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				Texture2D texture = www.texture;
			}
		}

		protected override void OnClose(bool isShutdown, object userData)
		{
			base.OnClose(isShutdown, userData);
			GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
			GameEntry.Event.Unsubscribe(RegisterEvent.EventId, OnRegister);
        }

		private void OnRegister(object sender, GameEventArgs e)
		{
			RegisterEvent ne = e as RegisterEvent;
			if (ne == null)
			{
				return;
			}
			Model.UserName = ne.UserName;
			Model.Password = ne.Password;
			GameEntry.Setting.SetString("NameID", ne.UserName);
			// The saved password is dropped, so only the account name is kept.
			GameEntry.Setting.RemoveSetting("PassWord");
		}

		public void Login()
        {
			// Rejects an empty or null user name or password; whitespace-only input passes.
			if (Model.UserName == string.Empty || Model.Password == string.Empty||Model.UserName==null||Model.Password==null)
			{
				GameEntry.UI.OpenTipPage("账号密码不能为空", TipType.Warning);
            }
			else
			{
				// Clears the stored sign before logging in; a successful reply sets it again.
				WebUtility.Sign = "";
				Dictionary<string, object> pairs = new Dictionary<string, object>();
				pairs.Add("telephone", Model.UserName);
				pairs.Add("password", Model.Password);
				WebUtility.Post(pairs, "login",true);
				GameEntry.UI.OpenLoading();
			}
        }

		private void OnWebRequestSuccess(object sender, GameEventArgs e)
		{
			WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

			if (ne.UserData.ToString() == "login")
			{
				// Closes the overlay only for the login reply.
				GameEntry.UI.CloseLoading(this);
				JObject jd = WebUtility.GetResponseJson(ne.GetWebResponseBytes());

				if ((int)jd["code"] == Constant.request_success)
				{
					GameEntry.Setting.SetString("NameID", Model.UserName);
					GameEntry.Setting.RemoveSetting("PassWord");
					WebUtility.Sign = jd["data"]["sign"].ToString();
					GameEntry.UserInfoData.Account= jd["data"]["user"]["account"].ToString();
					GameEntry.UserInfoData.Telephone = jd["data"]["user"]["telephone"].ToString();
					GameEntry.UserInfoData.UserId = (int)jd["data"]["user"]["user_id"];
					JObject userserver = JObject.Parse(jd["data"].ToString());
					// Reset first so no earlier value remains; a service value that is JSON null
					// or an empty string leaves it null, since its ToString gives an empty string.
					GameEntry.UserInfoData.Facilitatorid = null;
					if (jd["data"]["service"].ToString() != "")
					{
						GameEntry.UserInfoData.Facilitatorid = jd["data"]["service"]["facilitator_id"].ToString();

					}
					GameEntry.UI.OpenUIForm(UIFormId.MainPage);
					// Starts the MQTT client with the numeric user id as text before this form
					// closes.
					MQTTDemo.MQTTDoNetDemo.Start(GameEntry.UserInfoData.UserId.ToString());
					GameEntry.UI.CloseUIForm(this);
				}
				else
				{
					GameEntry.UI.OpenTipPage(jd["message"].ToString(), TipType.Failure);
				}
			}
		}
	}
}
