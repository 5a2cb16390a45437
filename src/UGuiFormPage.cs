using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// A UI form whose view binds to its Context through the ModelView on the form.
    /// </summary>
    public abstract class UGuiFormPage : UIFormLogic
    {
        private ModelView m_ModelView;

        public Context Context { get; set; }

        public ModelView ModelView
        {
            get
            {
                if (m_ModelView == null)
                {
                    m_ModelView = GetComponent<ModelView>() ?? gameObject.AddComponent<ModelView>();
                }
                return m_ModelView;
            }
        }

        public void Close()
        {
            GameEntry.UI.CloseUIForm(this);
        }
    }

    /// <summary>
    /// 界面。
    /// </summary>
    /// <typeparam name="T1">界面类型</typeparam>
    /// <typeparam name="T2">Model类型</typeparam>
    public abstract class UGuiFormPage<T1, T2> : UGuiFormPage where T1 : UGuiFormPage<T1, T2>
        where T2 : UGuiFormModel<T1, T2>, new()
    {
        private T2 m_Model;

        public T2 Model => m_Model;

        /// <summary>
        /// Creates the model and binds it as the view context in Awake, so Model is ready before
        /// the page's other methods run.
        /// </summary>
        private void Awake()
        {
            m_Model = new T2();
            m_Model.SetUGuiFormPage((T1)this);
            Context = m_Model;
            ModelView.SetContext(Context);
        }
    }
}
