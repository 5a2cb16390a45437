/*
 * Runs an image check before a phone code is sent. Opening the page posts the phone number to
 * makeImageAuth, and a successful JSON reply gives an image address that a second request fetches
 * into m_Image's sprite. Next posts the phone number and the typed answer to an endpoint chosen by
 * TelCodeData.Type, shows the result as a tip and closes the page. One WebRequestSuccess handler
 * receives every reply and tells them apart by the request's user-data string, so it stays
 * subscribed from OnOpen to OnClose.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework.Event;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityGameFramework.Runtime;
using UnityEngine.Networking;

namespace StarForce
{
    public class ImageCodePage : UGuiFormPage<ImageCodePage, ImageCodePageModel>
    {
        [SerializeField]
        private Image m_Image;

		// 短信信息
		private TelCodeData m_TelCodeData;

		protected override void OnOpen(object userData)
		{
			base.OnOpen(userData);
			
			// userData must be a TelCodeData; any other type throws on the cast, and null fails
			// when Tel is read.
			m_TelCodeData = (TelCodeData)userData;
            Model.Tel = m_TelCodeData.Tel;

			GetImageCode();
			GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
		protected override void OnClose(bool isShutdown, object userData)
		{
			base.OnClose(isShutdown, userData);

			GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

 

		private void OnWebRequestSuccess(object sender, GameEventArgs e)
		{
			WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
			// Closes the overlay for any successful request, including the image download, which
			// opened none.
			GameEntry.UI.CloseLoading();
			if (ne.UserData.ToString() == "makeImageAuth")
			{
				JObject jd = WebUtility.GetResponseJson(ne.GetWebResponseBytes());

				if ((int)jd["code"] == Constant.request_success)
				{
					// 成功
					LoadWebImage(jd["data"].ToString());
				}
				else
				{
					GameEntry.UI.OpenTipPage(jd["message"].ToString(), TipType.Failure);
				}
			}
			else if (ne.UserData.ToString() == "LoadWebImage")
			{
				m_Image.sprite = WebUtility.LoadWebImage(ne.GetWebResponseBytes());
			}
			else if (ne.UserData.ToString() == "getTelephoneSign" || ne.UserData.ToString() == "getPasswordTelephoneSign")
			{
				JObject jd = WebUtility.GetResponseJson(ne.GetWebResponseBytes());

				if ((int)jd["code"] == Constant.request_success)
				{
					GameEntry.UI.OpenTipPage("手机验证码发送成功", TipType.Success);
				}
				else
				{
					GameEntry.UI.OpenTipPage(jd["message"].ToString(), TipType.Failure);
				}
				// The page closes whether or not the code was sent.
				Close();
			}

		}

		public void ChangeCode()
		{
			GetImageCode();
		}

		public void GetImageCode()
		{
			Dictionary<string, object> pairs = new Dictionary<string, object>();
			pairs.Add("telephone", Model.Tel);
			WebUtility.Post(pairs, "makeImageAuth");
			GameEntry.UI.OpenLoading();
		}

		public void LoadWebImage(string url)
		{
			GameEntry.WebRequest.AddWebRequest(url, "LoadWebImage");
		}

		public void Next()
		{
			if (string.IsNullOrEmpty(Model.Calculation))
			{
				GameEntry.UI.OpenTipPage("验证码不能为空", TipType.Warning);
			}
			else
			{

				string url = "";
				// Type 0 selects getTelephoneSign and 1 getPasswordTelephoneSign; any other value
				// leaves url empty, and the post below is still sent.
				if (m_TelCodeData.Type == 0)
				{
					url = "getTelephoneSign";
				}
				else if (m_TelCodeData.Type == 1)
				{
					url = "getPasswordTelephoneSign";
				}


				Dictionary<string, object> pairs = new Dictionary<string, object>();
				pairs.Add("telephone", Model.Tel);
				pairs.Add("imageAuth", Model.Calculation);
				WebUtility.Post(pairs, url);
				GameEntry.UI.OpenLoading();
			}
		}
	}
}
