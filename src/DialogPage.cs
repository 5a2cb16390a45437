/*
 * Shows a two-button dialog set up from a pooled DialogParams: title, message, button labels, a
 * mask flag and one callback per button. OnOpen copies all of it into the model and fields, then
 * returns the params object to the reference pool; missing or wrong-typed userData closes the page
 * at once. Either button runs its callback, if set, and then closes.
 */
using GameFramework;
using GameFramework.UI;
using UnityEngine.UI;

namespace StarForce
{

    /// <summary>
    /// 弹框界面
    /// </summary>
    public class DialogPageModel : UGuiFormModel<DialogPage, DialogPageModel>
    {
        private readonly Property<string> _privateTitleProperty = new Property<string>();
        public Property<string> TitleProperty => _privateTitleProperty;

        public string Title
        {
            get { return _privateTitleProperty.GetValue(); }
            set { _privateTitleProperty.SetValue(value); }
        }

        private readonly Property<string> _privateContentProperty = new Property<string>();
        public Property<string> ContentProperty => _privateContentProperty;

        public string Content
        {
            get { return _privateContentProperty.GetValue(); }
            set { _privateContentProperty.SetValue(value); }
        }

        private readonly Property<string> _privateLeftBtnProperty = new Property<string>();
        public Property<string> LeftBtnProperty => _privateLeftBtnProperty;

        public string LeftBtn
        {
            get { return _privateLeftBtnProperty.GetValue(); }
            set { _privateLeftBtnProperty.SetValue(value); }
        }

        private readonly Property<string> _privateRightBtnProperty = new Property<string>();
        public Property<string> RightBtnProperty => _privateRightBtnProperty;

        public string RightBtn
        {
            get { return _privateRightBtnProperty.GetValue(); }
            set { _privateRightBtnProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateMaskProperty = new Property<bool>();
        public Property<bool> MaskProperty => _privateMaskProperty;

        public bool Mask
        {
            get { return _privateMaskProperty.GetValue(); }
            set { _privateMaskProperty.SetValue(value); }
        }

        /// <summary>
        /// Bound to the left button; the page runs the left callback and then closes.
        /// </summary>
        public void Canel()
        {
            Page.Canel();
        }

        public void Sure()
        {
            Page.Sure();
        }
    }


    public class DialogPage : UGuiFormPage<DialogPage, DialogPageModel>
    {
        /// <summary>
        /// Callbacks are copied out because the DialogParams object goes back to the pool as soon
        /// as parsing ends.
        /// </summary>
        private GameFrameworkAction m_Canel;
        private GameFrameworkAction m_Sure;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);            
            DialogParams dialogParams = userData as DialogParams;

            if (dialogParams == null)
            {
                Close();
                return;
            }

            ParseDialogParams(dialogParams);
            // Once released, the pool may hand the object out again, so every field is copied
            // before this call.
            ReferencePool.Release(dialogParams);
        }

        private void ParseDialogParams(DialogParams dialogParams)
        {
            Model.Title = dialogParams.Title;
            Model.Content = dialogParams.Message;
            m_Canel = dialogParams.OnLeftBtnClickConfirm;
            m_Sure = dialogParams.OnRightBtnClickConfirm;
            // Only null labels fall back to 取消 and 确定; an empty string is kept as given.
            Model.LeftBtn = dialogParams.LeftBtn ?? "取消";
            Model.RightBtn = dialogParams.RightBtn ?? "确定";
            Model.Mask = dialogParams.Mask;

        }

        public void Canel()
        {
            // The callback runs before Close, while the dialog is still open; with no callback the
            // button just closes it.
            if (m_Canel != null)
            {
                m_Canel();
            }
            Close();
        }

        public void Sure()
        {
            if (m_Sure != null)
            {
                m_Sure();
            }
            Close();
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
        }
    }
}
