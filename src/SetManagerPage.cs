/*
 * Manages the administrators of one merchant, whose code arrives as the form's user data. Opening
 * posts findAdminList, and each reply rebuilds the manager items. Adding or deleting posts its own
 * action. A successful reply then shows a tip, returns Type to 1 and asks for the list again, so
 * the view reflects the server after a change.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using GameFramework;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace StarForce
{
    public class SetManagerPage : UGuiFormPage<SetManagerPage, SetManagerPageModel>
    {

        /// <summary>
        /// Kept between openings: if userData is null the previous merchant's code is reused, and a
        /// non-string userData gives null.
        /// </summary>
        string merchant_code;

        #region Base
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            if (userData != null)
            {
                merchant_code = userData as string;
            }
            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add("merchant_code", merchant_code);
            WebUtility.Post(keys, "findAdminList");
            Model.Type = 1;

            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
        #endregion Base

        #region Close
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
        #endregion Close

        #region Web
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

            if (ne.UserData.ToString() == "findAdminList")
            {
                JObject upObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                // A failed list reply leaves the old items in place and shows no tip.
                if ((int)upObject["code"] == Constant.request_success)
                {
                    // Each reply builds new ManagerItem objects, each hooked to DeleteAdmin, so
                    // clicking any row posts its deletion.
                    Model.ManagerItem.Clear();
                    for (int i = 0; i < upObject["data"].Count(); i++)
                    {
                        ManagerItem Manager = new ManagerItem();
                        Manager.Name = upObject["data"][i]["account"].ToString();
                        Manager.Tel = upObject["data"][i]["telephone"].ToString();
                        Manager.UserId = upObject["data"][i]["user_id"].ToString();

                        Manager.OnItemClick += DeleteAdmin;
                        Model.ManagerItem.Add(Manager);
                    }
                }
            }
            // Both change actions share one path; only the tip text depends on which one
            // succeeded.
            if (ne.UserData.ToString() == "addAdmin" || ne.UserData.ToString() == "deleteAdminList")
            {
                JObject upObject = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)upObject["code"] == Constant.request_success)
                {
                    if (ne.UserData.ToString() == "addAdmin")
                    {
                        GameEntry.UI.OpenTipPage("添加管理员成功", TipType.Success);
                    }
                    if (ne.UserData.ToString() == "deleteAdminList")
                    {
                        GameEntry.UI.OpenTipPage("删除管理员成功", TipType.Success);
                    }
                    // Back to Type 1 and a fresh findAdminList, so the change shows only once the
                    // server's list comes back.
                    Model.Type = 1;
                    Dictionary<string, object> keys = new Dictionary<string, object>();
                    keys.Add("merchant_code", merchant_code);
                    WebUtility.Post(keys, "findAdminList");
                }
                else
                {
                    GameEntry.UI.OpenTipPage(upObject["message"].ToString(), TipType.Failure);
                }
            }
        }

        /// <summary>
        /// admin_id is sent as an integer, so UserId must hold an integer in decimal text;
        /// int.Parse throws otherwise and nothing is posted.
        /// </summary>
        private void DeleteAdmin(ItemContext obj)
        {
            ManagerItem item = obj as ManagerItem;
            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add("merchant_code", merchant_code);
            keys.Add("admin_id", int.Parse(item.UserId));
            WebUtility.Post(keys, "deleteAdminList");
        }

        /// <summary>
        /// Only switches Type to 2; the model's OnTapClose switches it back to 1.
        /// </summary>
        public void AddManager()
        {
            Model.Type = 2;
        }
        /// <summary>
        /// Posts Model.Tel as entered; this code does no checking of it and leaves acceptance to
        /// the server's reply code.
        /// </summary>
        public void Add()
        {
            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add("merchant_code", merchant_code);
            keys.Add("telephone", Model.Tel);
            WebUtility.Post(keys, "addAdmin");
        }
        #endregion Web
    }
}
