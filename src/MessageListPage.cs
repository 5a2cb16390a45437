/*
 * Shows a paged list of a merchant's reward messages loaded from selectMerchantFreesInfoList.
 * Refresh loads page 1 on opening and when the list is pulled down past its top, and OnValueChange
 * asks for the next page when the list is scrolled past the bottom. Model.Refresh blocks
 * overlapping requests and Model.End stops paging once a page comes back short. The reply handler
 * sets both flags and drops replies to requests sent before the last refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityGameFramework.Runtime;
using System.Linq;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce
{
    public class MessageListPage : UGuiFormPage<MessageListPage, MessageListPageModel>
    {
        [SerializeField]
        private SuperScrollRect m_ScrollRect;
        [SerializeField]
        private RectTransform m_RectTransform;
        /// <summary>
        /// Number of the last page requested; page 1 is the first.
        /// </summary>
        private int m_Page;
        // The serial id of the last page-1 request; replies to requests sent before it are stale.
        private int m_RefreshSerialId;
        /// <summary>
        /// Taken from userData on opening, so a null userData keeps the previous value. It is sent
        /// with every page request.
        /// </summary>
        private string merchant_code;
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // When the scroll rect raises Action with the content's anchored y below 0, which
            // means it was pulled down past its top, the list reloads from page 1.
            m_ScrollRect.Action += () =>
            {
                if (m_ScrollRect.content.anchoredPosition.y < 0)
                {
                    Refresh();
                }
            };
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            if (userData != null)
            {
                merchant_code = userData as string;
            }
            m_ScrollRect.onValueChanged.AddListener(OnValueChange);
            Refresh();
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// A normalized y below 0 means the view is past the bottom edge. The page number is raised
        /// before posting, and this request's serial id is not stored. Because the id is issued
        /// after the last refresh's, the reply still passes the handler's check.
        /// </summary>
        private void OnValueChange(Vector2 normalizedPosition)
        {
            if (!Model.Refresh && !Model.End && normalizedPosition.y < 0)
            {
                m_Page++;
            var dict = new Dictionary<string, object>();
            dict.Add("page", m_Page);
            dict.Add("merchant_code", merchant_code);
                WebUtility.Post(dict, "selectMerchantFreesInfoList", false);
                Model.Refresh = true;
            }
        }

        private void Refresh()
        {
            // Clears the items and resets paging; Model.Refresh is set here too, so a scroll
            // during this request cannot ask for page 2 before page 1 has come.
            Model.MessageItem.Clear();
            m_Page = 1;
            Model.End = false;
            var dict = new Dictionary<string, object>();
            dict.Add("page", m_Page);
            dict.Add("merchant_code", merchant_code);
            m_RefreshSerialId = WebUtility.Post(dict, "selectMerchantFreesInfoList", false);
            Model.Refresh = true;
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            m_ScrollRect.onValueChanged.RemoveListener(OnValueChange);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            var args = e as WebRequestSuccessEventArgs;
            // After a refresh that got id 40, a page-2 request gets a later id and is accepted,
            // while a reply with id 38, sent before the refresh, is dropped.
            if (args.UserData.ToString() == "selectMerchantFreesInfoList" && args.SerialId >= m_RefreshSerialId)
            {
                string json = GameFramework.Utility.Converter.GetString(args.GetWebResponseBytes());
                var jresult = (JObject)JsonConvert.DeserializeObject(json);
                if ((int)jresult["code"] == Constant.request_success)
                {
                    if (jresult["data"].Any())
                    {
                        for (int i = 0; i < jresult["data"].Count(); i++)
                        {
                            // The amount and rate are divided before formatting, so amount 12345
                            // and rate 6 appear in the text as 123.45 and 0.6.
                            var item = new MessageItem
                            {
                                is_read = jresult["data"][i]["is_read"].ToString() == "1",
                                amount = string.Format("获得当日流水{0:f2}*{1:f1}%的奖励¥",(float)jresult["data"][i]["amount"]/100, (float)jresult["data"][i]["rate"] / 10),
                                frees = jresult["data"][i]["frees"].ToString(),
                                rate_amount = ((int)jresult["data"][i]["rate_amount"]/1000000).ToString(),
                                type = jresult["data"][i]["type"].ToString(),
                                date = DateUtility.StampToDateTime(jresult["data"][i]["date"].ToString()),
                            };
                            Model.MessageItem.Add(item);
                        }
                        // Rebuilds the layout at once so the content size includes the new rows
                        // before the next scroll check.
                        LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransform);
                        // A page with fewer than 10 entries is taken as the last one. After a page
                        // of exactly 10, the next request is still sent, and an empty reply then
                        // sets End.
                        if (jresult["data"].Count() < 10)
                        {
                            Model.End = true;
                        }

                    }
                    else
                    {
                        Model.End = true;
                    }
                }
                // Cleared for any accepted reply, successful or not, so a failed request does not
                // block further paging.
                Model.Refresh = false;
            }
        }
    }
}
