/*
 * Shows one of three section forms inside the main form at a time, chosen by the model's Type
 * value. OnInit attaches ChangeValue to the model's type property, so when the model reports a
 * change of Type, the open section form is closed and the matching one is opened. OnOpen selects
 * the merchant section and listens for CloseUIEvent. OnClose sets Type back to 0 and stops
 * listening.
 */
using GameFramework.Event;


namespace StarForce
{
    public class MainPage : UGuiFormPage<MainPage, MainPageModel>
    {
        /// <summary>
        /// The sections, as MainPageModel's Type numbers them.
        /// </summary>
        public enum Type
        {
            MerchantPage = 1,
            ServiceProviderPage = 2,
            UserCenterPage = 3,
        }

        /// <summary>
        /// Serial id that OpenUIForm returned for the section currently open. It is null when no
        /// section is open, and ChangeValue checks that before closing anything.
        /// </summary>
        private int? m_PageId;
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Model.TypeProperty.OnValueChange += ChangeValue;
        }

        public void ChangeValue()
        {

            if (m_PageId != null)
            {
                GameEntry.UI.CloseUIForm(m_PageId.Value);
                m_PageId = null;
            }
            // Type 2, for example, opens the service provider form. A value of 0, or any value
            // outside 1 to 3, hits the default case, so no section is left open and m_PageId stays
            // null.
            switch (Model.Type)
            {
                case (int)Type.MerchantPage:
                    m_PageId = GameEntry.UI.OpenUIForm(UIFormId.MerchantPage);
                    break;
                case (int)Type.ServiceProviderPage:
                    m_PageId = GameEntry.UI.OpenUIForm(UIFormId.ServiceProviderPage);
                    break;
                case (int)Type.UserCenterPage:
                    m_PageId = GameEntry.UI.OpenUIForm(UIFormId.UserCenterPage);
                    break;
                default:
                    break;
            }
        }
      
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Model.Type =(int)Type.MerchantPage;
            GameEntry.Event.Subscribe(CloseUIEvent.EventId, OnCloseUI);
        }
        private void OnCloseUI(object sender, GameEventArgs e)
        {
            CloseUIEvent args = e as CloseUIEvent;
            if (args == null)
            {
                return;
            }
            // Only events that name this form's own runtime type close it. Events aimed at other
            // forms are ignored.
            if (args.Type == GetType())
            {
                Close();
            }
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            if(Model.Type != 0)
            {
                Model.Type = 0;
            }
            GameEntry.Event.Unsubscribe(CloseUIEvent.EventId, OnCloseUI);
        }
    }
}
