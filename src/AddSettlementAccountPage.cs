/*
 * Keeps one account sub-form open beneath this page, chosen by Model.Type. ChangeValue closes any
 * sub-form still open, then opens the personal-account form for type 1, the enterprise-account
 * form for type 2, and no form for any other value. Opened with an int, the page stores it as the
 * type and sets Select true. Opened with a string, it sets Select false and opens the enterprise
 * form at once, passing the string on. Two events close the page: a finished close whose user data
 * is this page, and a CloseUIEvent carrying this page's type. Both forget the stored id first, and
 * OnClose removes the handlers and resets Type to 0.
 */
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class AddSettlementAccountPage : UGuiFormPage<AddSettlementAccountPage, AddSettlementAccountPageModel>
    {
        /// <summary>
        /// Null until a sub-form opens; also cleared when this page closes itself. A sub-form
        /// that closes itself leaves its id here, so ChangeValue and OnTapClose check HasUIForm.
        /// </summary>
        private int? m_PageId;
        public int? PageId
        {
            get
            {
                return m_PageId;
            }
        }
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // Attached once in OnInit and never detached in OnClose, so it stays in place for
            // every reopening of the page.
            Model.TypeProperty.OnValueChange += ChangeValue;
        }
        public void ChangeValue()
        {
            // HasUIForm skips a sub-form that already closed itself; the null test has to come
            // first because of the int cast.
            if (m_PageId != null && GameEntry.UI.HasUIForm((int)m_PageId))
            {
                GameEntry.UI.CloseUIForm((int)m_PageId);
                m_PageId = null;
            }

            // Example: Type 2 opens EnterpriseAccountPage and keeps its returned id; Type 0 leaves
            // m_PageId null, so no sub-form is open.
            switch (Model.Type)
            {
                case 1:
                    m_PageId = GameEntry.UI.OpenUIForm(UIFormId.PersonalAccountPage);
                    break;
                case 2:
                    m_PageId = GameEntry.UI.OpenUIForm(UIFormId.EnterpriseAccountPage);
                    break;
            }

        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            if (userData is int)
            {
                Model.Type = (int)userData;
                Model.Select = true;
            }
            // Opens the enterprise form without touching Type, so the switch in ChangeValue plays
            // no part on this path.
            if (userData is string)
            {
                Model.Select = false;
                m_PageId = GameEntry.UI.OpenUIForm(UIFormId.EnterpriseAccountPage, userData);
            }
            // Subscribed on every open and removed in OnClose, so each handler is attached once
            // per opening.
            GameEntry.Event.Subscribe(CloseUIFormCompleteEventArgs.EventId, OnCloseUI);
            GameEntry.Event.Subscribe(CloseUIEvent.EventId, CloseUI);
        }
        private void OnCloseUI(object sender, GameEventArgs e)
        {
            if (!(e is CloseUIFormCompleteEventArgs ne))
            {
                return;
            }

            // Only the close started by OnTapClose carries this page as user data; closes of
            // unrelated forms pass through.
            if (ne.UserData == this)
            {
                m_PageId = null;
                GameEntry.UI.CloseUIForm(this);
            }
        }
        private void CloseUI(object sender, GameEventArgs e)
        {
            if (!(e is CloseUIEvent ne))
            {
                return;
            }

            // Matches on the runtime type, so any code can close this page by firing a
            // CloseUIEvent with this type.
            if (ne.Type == GetType())
            {
                m_PageId = null;
                GameEntry.UI.CloseUIForm(this);
            }
        }
        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            Model.Type = 0;
            GameEntry.Event.Unsubscribe(CloseUIFormCompleteEventArgs.EventId, OnCloseUI);
            GameEntry.Event.Unsubscribe(CloseUIEvent.EventId, CloseUI);
        }
        /// <summary>
        /// When a sub-form is open it is closed with this page as user data, and OnCloseUI then
        /// closes this page too; when it already closed itself, this page closes at once.
        /// </summary>
        public void OnTapClose()
        {
            if(m_PageId.HasValue && GameEntry.UI.HasUIForm((int)m_PageId))
                GameEntry.UI.CloseUIForm((int)m_PageId, this);
            else GameEntry.UI.CloseUIForm(this);
        }
    }
}
