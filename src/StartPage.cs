/*
 * Shows a start screen for a little over two seconds of accumulated frame time, then opens the
 * login form and closes itself. OnOpen resets both timers, so every opening waits the full time
 * again.
 */
using GameFramework.DataTable;
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class StartPageModel : UGuiFormModel<StartPage, StartPageModel>
    {

    }
    public class StartPage : UGuiFormPage<StartPage, StartPageModel>
    {
        private float m_HiddenTime = 2f;
        private float m_HiddenTiming = 0f;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            m_HiddenTime = 2f;
            m_HiddenTiming = 0f;
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            // The form switches only once the total is past two seconds; until then each frame
            // adds its elapsed time.
            if (m_HiddenTiming > m_HiddenTime)
            {
                GameEntry.UI.OpenUIForm(UIFormId.LoginPage, this);
                GameEntry.UI.CloseUIForm(this);
            }
            else
            {
                m_HiddenTiming += elapseSeconds;
            }
        }
    }
}
