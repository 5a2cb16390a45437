/*
 * Shows income and count figures for three groups, named by the Xw, Xft and Company prefixes, and
 * lets the user switch between them. OnOpen sets placeholder text, requests promoteIncome for the
 * current date stamp and subscribes to web-request success. The reply is turned into display
 * strings kept per group on the model, and ShowTypeMsg then copies one group into the six shown
 * fields. Picking a date through ChooseDate updates the month label and requests the data again.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework.Event;
using UnityGameFramework.Runtime;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce
{
	public class  InNetRecordPage : UGuiFormPage< InNetRecordPage, InNetRecordPageModel>
	{
		protected override void OnOpen(object userData)
		{
			base.OnOpen(userData);
			// Placeholders fill the labels until a promoteIncome reply succeeds.
			Model.ShowGetMoney = "0元";
			Model.ShowAwardA1Alipay = "0元/个";
			Model.ShowAwardA1Wechat = "0元/个";
			Model.OpenNum = "0个";
			Model.ActiveA2Alipay = "0个";
			Model.ActiveA2Wechat = "0个";

			// Group 1 is marked selected to match the ShowTypeMsg(1) call made when data arrives.
			Model.Modeltype = 1;
			Model.TimeActive = false;
			GetInNetRecordData(DateUtility.GetNowDateStamp());
			// The month is not zero-padded here, so month 5 shows as -5, while ChooseDate's
			// yyyy-MM substring shows -05.
			Model.Time = GameFramework.Utility.Text.Format("{0}-{1}", DateUtility.GetNowDate().Year, DateUtility.GetNowDate().Month);
			GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

		public void ShowTypeMsg(int type)
		{
			// 0 maps to the Xw fields, 1 to Xft and 2 to Company; any other value leaves the shown
			// fields as they were.
			switch (type)
			{
				case 0:
					Model.ShowGetMoney = Model.selectXwIncome;
					Model.ShowAwardA1Alipay = Model.selectXwPriceZfb;
					Model.ShowAwardA1Wechat = Model.selectXwPriceWx;
					Model.OpenNum = Model.selectXwNum2;
					Model.ActiveA2Alipay = Model.xwZfbNum;
					Model.ActiveA2Wechat = Model.xwWxNum;

					break;
				case 1:
					Model.ShowGetMoney = Model.selectXftIncome;
					Model.ShowAwardA1Alipay = Model.selectXftPriceZfb;
					Model.ShowAwardA1Wechat = Model.selectXftPriceWx;
					Model.OpenNum = Model.selectXftNum2;
					Model.ActiveA2Alipay = Model.xftZfbNum;
					Model.ActiveA2Wechat = Model.xftWxNum;
					break;
				case 2:
					Model.ShowGetMoney = Model.selectCompanyIncome;
					Model.ShowAwardA1Alipay = Model.selectCompanyPriceZfb;
					Model.ShowAwardA1Wechat = Model.selectCompanyPriceWx;
					Model.OpenNum = Model.selectCompanyNum2;
					Model.ActiveA2Alipay = Model.companyZfbNum;
					Model.ActiveA2Wechat = Model.companyWxNum;

					break;
			}
        }

		protected override void OnClose(bool isShutdown, object userData)
		{
			base.OnClose(isShutdown, userData);
			GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }


		private void OnWebRequestSuccess(object sender, GameEventArgs e)
		{
			WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

			// The body is parsed as JSON before the tag is checked, so this runs for every
			// successful request while the page is subscribed.
			JObject jd = WebUtility.GetResponseJson(ne.GetWebResponseBytes());

			if (ne.UserData.ToString() == "promoteIncome")
			{
				if ((int)jd["code"] == Constant.request_success)
				{
					
					// Money values arrive as integers and are divided by 100 for display: an
					// income of 1250 becomes "12.5元", and a price of 50 becomes "0.5元/个".
					int selectCompanyIncome = (int)jd["data"]["selectCompanyIncome"];
					int selectCompanyPriceWx = (int)jd["data"]["selectCompanyPriceWx"];
					int selectCompanyPriceZfb = (int)jd["data"]["selectCompanyPriceZfb"];

					Model.selectCompanyIncome = GameFramework.Utility.Text.Format("{0}元", (float)selectCompanyIncome / 100);
					// Counts are copied as their JSON text with 个 appended, so 3 becomes "3个".
					Model.companyWxNum = jd["data"]["companyWxNum"].ToString() + "个";
					Model.selectCompanyNum2 = jd["data"]["selectCompanyNum2"].ToString() + "个";
					Model.companyZfbNum = jd["data"]["companyZfbNum"].ToString() + "个";
					
					Model.selectCompanyPriceWx = GameFramework.Utility.Text.Format("{0}元/个", (float)selectCompanyPriceWx / 100);
					Model.selectCompanyPriceZfb = GameFramework.Utility.Text.Format("{0}元/个", (float)selectCompanyPriceZfb / 100);

					int selectXftIncome = (int)jd["data"]["selectXftIncome"];
					int selectXftPriceWx = (int)jd["data"]["selectXftPriceWx"];
					int selectXftPriceZfb = (int)jd["data"]["selectXftPriceZfb"];

					Model.selectXftIncome = GameFramework.Utility.Text.Format("{0}元", (float)selectXftIncome / 100);
					Model.xftWxNum = jd["data"]["xftWxNum"].ToString() + "个";
					Model.xftZfbNum = jd["data"]["xftZfbNum"].ToString() + "个";
					Model.selectXftNum2 = jd["data"]["selectXftNum2"].ToString() + "个";

					Model.selectXftPriceWx = GameFramework.Utility.Text.Format("{0}元/个", (float)selectXftPriceWx / 100);
					Model.selectXftPriceZfb = GameFramework.Utility.Text.Format("{0}元/个", (float)selectXftPriceZfb / 100);

					int selectXwIncome = (int)jd["data"]["selectXwIncome"];
					int selectXwPriceWx = (int)jd["data"]["selectXwPriceWx"];
					int selectXwPriceZfb = (int)jd["data"]["selectXwPriceZfb"];
					
					Model.selectXwPriceWx = GameFramework.Utility.Text.Format("{0}元/个", (float)selectXwPriceWx / 100);
					Model.selectXwPriceZfb = GameFramework.Utility.Text.Format("{0}元/个", (float)selectXwPriceZfb / 100);
					
					Model.selectXwNum2 = GameFramework.Utility.Text.Format("{0}个", jd["data"]["selectXwNum2"].ToString());
					Model.xwZfbNum = GameFramework.Utility.Text.Format("{0}个", jd["data"]["xwZfbNum"].ToString());
					Model.xwWxNum = GameFramework.Utility.Text.Format("{0}个", jd["data"]["xwWxNum"].ToString());	
					Model.selectXwIncome = GameFramework.Utility.Text.Format("{0}元", (float)selectXwIncome/100);
					
					// After each reload the Xft group is selected and shown, whichever group was
					// selected before.
					Model.Modeltype = 1;
					ShowTypeMsg(1);
				}
				else
				{
					// On failure the model keeps its previous strings and only the server message
					// is shown.
					GameEntry.UI.OpenTipPage(jd["message"].ToString(), TipType.Failure);
				}
			}
        }


		private void GetInNetRecordData(string date)
		{
			Dictionary<string, object> pairs = new Dictionary<string, object>();
			// Three zeros are appended to the stamp string, so "123" is sent as "123000".
			pairs.Add("date", date + "000");
			WebUtility.Post(pairs, "promoteIncome");
        }

		public void ChooseDate()
		{
			string time = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
			// A year beginning with 000, as an unset DateTime gives with year 0001, makes the
			// label use today's date instead.
			if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0, 3) == "000")
            {
				time = DateTime.Now.ToString("yyyy-MM-dd");
			}
			// The first seven characters are the yyyy-MM part.
			Model.Time = time.Substring(0,7);
			// Hides the date picker before the new request is sent.
			Model.TimeActive = false;
			GetInNetRecordData(DateUtility.GetDateStamp(DatePickerGroup._selectTime));
		}
	}
}
