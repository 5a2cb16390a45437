/*
 * Shows the merchant's API settings and lets the user change the callback address. OnOpen hides
 * the edit panel and requests the settings for the current merchant. The reply handler fills in
 * the app id, public key and callback address, or closes the page on failure. Sure opens the panel
 * seeded with the current address, EnterCallBack checks the input and asks for confirmation, and
 * the callbackInterface reply commits the new address.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 技术对接
    /// </summary>
    public partial class ProviderAPIPage : UGuiFormPage<ProviderAPIPage, ProviderAPIPageModel>
    {
        /// <summary>
        /// 初始化时触发。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            Model.CallBackPanelActive = false;
            Dictionary<string, object> param = new Dictionary<string, object>();

            // The merchant code comes from the stored user data, and the reply arrives tagged
            // Constant.setting.
            param.Add("merchant_code", UserData.GetUserData().MerchantCode);
            WebUtility.Post(param, Constant.setting, false);
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// Web请求成功事件。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件参数。</param>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if (ne.UserData.ToString() == Constant.setting)
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                if ((int)jsonData[Constant.json_code] == Constant.request_success)
                {
                    // The data field holds JSON text, so it is parsed again before the three
                    // fields are read.
                    JObject list = (JObject)JsonConvert.DeserializeObject(jsonData[Constant.json_data].ToString());
                    Model.app_id = list[Constant.api_id].ToString();
                    Model.public_key = list[Constant.api_key].ToString();
                    Model.callback_url = list[Constant.api_notify_url].ToString();
                }
                else
                {
                    // A failed settings load closes the page before showing the server message.
                    Close();
                    GameEntry.UI.OpenTipPage((string)jsonData[Constant.json_message], TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == Constant.callbackInterface)
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                // The server answers 200 with a boolean data; only true commits the new address.
                if ((int)jsonData[Constant.json_code] == Constant.request_success && (bool)jsonData[Constant.json_data])
                {
                    GameEntry.UI.OpenTipPage("修改成功", TipType.Success);
                    // The new address is announced through a TechnologyCallback event and only
                    // then copied into callback_url, after which the panel hides.
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<TechnologyCallback>().Fill(Model.InputCallBackUrl));
                    Model.callback_url = Model.InputCallBackUrl;
                    Model.CallBackPanelActive = false;
                }
                else
                {
                    GameEntry.UI.OpenTipPage((string)jsonData[Constant.json_message], TipType.Failure);
                }
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public void Sure()
        {
            // The input starts from the current address, so EnterCallBack can tell whether
            // anything changed.
            Model.InputCallBackUrl = Model.callback_url;
            Model.CallBackPanelActive = true;
        }

        /// <summary>
        /// 回车是触发
        /// </summary>
        public void EnterCallBack()
        {
            // An unchanged input, or one that IsUrl rejects, stops with a tip. Otherwise a dialog
            // asks for confirmation, with its first button running LeftCancel and its second
            // running RightSure.
            if(Model.InputCallBackUrl == Model.callback_url)
            {
                GameEntry.UI.OpenTipPage("输入内容与原有内容一致", TipType.Success);
                return;
            }
            if (!IsUrl(Model.InputCallBackUrl))
            {
                GameEntry.UI.OpenTipPage("请填写正确的URl", TipType.Success);
                return;
            }
            GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("提示", "确认修改回调地址吗?", () =>
            {
                LeftCancel();
            }, () =>
            {
                RightSure();
            }));
        }

    }
}
