using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// The non-generic base of every page model: a data context.
    /// </summary>
    public abstract class UGuiFormModel : Context
    {
    }

    /// <summary>
    /// The base type for every page model. It holds a reference to its page, which the page sets in
    /// Awake.
    /// </summary>
    public abstract class UGuiFormModel<T1, T2> : UGuiFormModel
        where T1 : UGuiFormPage<T1, T2>
        where T2 : UGuiFormModel<T1, T2>, new()
    {
        private T1 m_Page;

        public T1 Page => m_Page;
        public void SetUGuiFormPage(T1 uGuiFormPage)
        {
            m_Page = uGuiFormPage;
        }
        /// <summary>
        /// Closes the page that owns this model. Page must already have been set.
        /// </summary>
        public virtual void OnTapClose()
        {
            Page.Close();
        }
    }
}
