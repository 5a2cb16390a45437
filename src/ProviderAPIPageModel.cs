/*
 * Holds the observable state of the API settings page: the app id, public key and callback address
 * loaded by the page, plus the edit panel's visibility and input text. Each value has a Property
 * cell for binding and a plain property over it. The button methods call OnTapClose, forward to
 * the page, hide the panel, or copy one value to the system clipboard and show a confirmation tip.
 */
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// 技术集成
    /// </summary>
    public class ProviderAPIPageModel : UGuiFormModel<ProviderAPIPage, ProviderAPIPageModel>
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        private readonly Property<string> _privateapp_idProperty = new Property<string>();

        /// <summary>
        /// app_id is written only by the settings reply and read by the copy button.
        /// </summary>
        public Property<string> app_idProperty
        {
            get
            {
                return _privateapp_idProperty;
            }
        }

        /// <summary>
        /// 应用ID
        /// </summary>
        public string app_id
        {
            get
            {
                return _privateapp_idProperty.GetValue();
            }
            set
            {
                _privateapp_idProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 公钥
        /// </summary>
        private readonly Property<string> _privatepublic_keyProperty = new Property<string>();

        /// <summary>
        /// public_key is written only by the settings reply and read by the copy button.
        /// </summary>
        public Property<string> public_keyProperty
        {
            get
            {
                return _privatepublic_keyProperty;
            }
        }

        /// <summary>
        /// 公钥
        /// </summary>
        public string public_key
        {
            get
            {
                return _privatepublic_keyProperty.GetValue();
            }
            set
            {
                _privatepublic_keyProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 回调地址
        /// </summary>
        private readonly Property<string> _privatecallback_urlProperty = new Property<string>();

        /// <summary>
        /// callback_url is written by the settings reply, and again only after the server accepts a
        /// new address. EnterCallBack compares the input against it.
        /// </summary>
        public Property<string> callback_urlProperty
        {
            get
            {
                return _privatecallback_urlProperty;
            }
        }

        /// <summary>
        /// 回调地址
        /// </summary>
        public string callback_url
        {
            get
            {
                return _privatecallback_urlProperty.GetValue();
            }
            set
            {
                _privatecallback_urlProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 回调地址输入框显示隐藏
        /// </summary>
        private readonly Property<bool> _privateCallBackPanelActiveProperty = new Property<bool>();

        /// <summary>
        /// CallBackPanelActive is false on open, true after Sure, and false again after CloseMask
        /// or a committed change.
        /// </summary>
        public Property<bool> CallBackPanelActiveProperty
        {
            get
            {
                return _privateCallBackPanelActiveProperty;
            }
        }

        /// <summary>
        /// 回调地址输入框显示隐藏
        /// </summary>
        public bool CallBackPanelActive
        {
            get
            {
                return _privateCallBackPanelActiveProperty.GetValue();
            }
            set
            {
                _privateCallBackPanelActiveProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 回调地址输入框
        /// </summary>
        private readonly Property<string> _privateInputCallBackUrlProperty = new Property<string>();

        /// <summary>
        /// InputCallBackUrl is seeded from callback_url by Sure and becomes the new address once
        /// the server accepts it.
        /// </summary>
        public Property<string> InputCallBackUrlProperty
        {
            get
            {
                return _privateInputCallBackUrlProperty;
            }
        }

        /// <summary>
        /// 回调地址输入框
        /// </summary>
        public string InputCallBackUrl
        {
            get
            {
                return _privateInputCallBackUrlProperty.GetValue();
            }
            set
            {
                _privateInputCallBackUrlProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 返回按钮
        /// </summary>
        public void GetBack()
        {
            // GetBack and Canel do the same thing: both call OnTapClose.
            OnTapClose();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        public void Canel()
        {
            OnTapClose();
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public void Sure()
        {
            Page.Sure();
        }

        /// <summary>
        /// 关闭抬头时触发
        /// </summary>
        public void CloseMask()
        {
            // This hides the edit panel without touching the input or the stored address.
            CallBackPanelActive = false;
        }

        /// <summary>
        /// 回车时调用
        /// </summary>
        public void EnterCallBack()
        {
            Page.EnterCallBack();
        }

        /// <summary>
        /// 复制应用id
        /// </summary>
        public void CpoyAppId()
        {
            // Each copy button writes one value to Unity's system clipboard,
            // GUIUtility.systemCopyBuffer, and then shows the same tip.
            GUIUtility.systemCopyBuffer = app_id;
            GameEntry.UI.OpenTipPage("已复制到粘贴板", TipType.Success);
        }

        /// <summary>
        /// 复制公钥
        /// </summary>
        public void CopyPublicKey()
        {
            GUIUtility.systemCopyBuffer = public_key;
            GameEntry.UI.OpenTipPage("已复制到粘贴板", TipType.Success);
        }

        /// <summary>
        /// 复制回调地址
        /// </summary>
        public void CopyCallBackUrl()
        {
            GUIUtility.systemCopyBuffer = callback_url;
            GameEntry.UI.OpenTipPage("已复制到粘贴板", TipType.Success);
        }
    }
}
