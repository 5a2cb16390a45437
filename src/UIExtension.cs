using GameFramework;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public static class UIExtension
    {
        /// <summary>
        /// Opens the page of that id in the default group; the serial id of the opened form.
        /// </summary>
        public static int? OpenUIForm(this UIComponent uiComponent, UIFormId uiFormId, object userData = null)
        {
            return uiComponent.OpenUIForm(AssetUtility.GetUIFormAsset(uiFormId.ToString()), "Default", 0, false, userData);
        }

        public static void CloseUIForm(this UIComponent uiComponent, UGuiFormPage uiForm)
        {
            uiComponent.CloseUIForm(uiForm.UIForm);
        }

        /// <summary>
        /// Shows a tip (the Tips entity) that goes away by itself.
        /// </summary>
        public static void OpenTipPage(this UIComponent uiComponent, string message, TipType tipType)
        {
            GameEntry.Entity.ShowTips(new TipsData(GameEntry.Entity.GenerateSerialId(), AssetUtility.TipsEntityId, ReferencePool.Acquire<TipsMsgData>().Fill(message, tipType)));
        }

        public static void OpenLoading(this UIComponent uiComponent)
        {
            uiComponent.OpenUIForm(UIFormId.LoadingPage, LoadingData.Default());
        }

        /// <summary>
        /// The loading page closes itself on its next update.
        /// </summary>
        public static void CloseLoading(this UIComponent uiComponent, object userData = null)
        {
            if (LoadingData.Now != null)
            {
                LoadingData.Now.IsCloseLoading = true;
            }
        }

        public static void OpenDialog(this UIComponent uiComponent, DialogParams dialogParams)
        {
            uiComponent.OpenUIForm(UIFormId.DialogPage, dialogParams);
        }

        public static void OpenQRCode(this UIComponent uiComponent)
        {
            uiComponent.OpenUIForm(UIFormId.ShowQRCodePage);
        }
    }
}
