/*
 * A dropdown entry that pairs its shown text with the BranchBank it stands for.
 * PersonalAccountPage sets Text to the branch's Name when it builds entries from a lookup reply,
 * and reads BranchBank back when the entry is clicked.
 */
namespace StarForce
{
    /// <summary>
    /// 银行名称列表项
    /// </summary>
    public class BankNameItem : ItemContext
    {
        /// <summary>
        /// 对应的分行
        /// </summary>
        private BranchBank m_BranchBank;

        /// <summary>
        /// 显示文本
        /// </summary>
        private readonly Property<string> _privateTextProperty = new Property<string>();

        public Property<string> TextProperty
        {
            get
            {
                return _privateTextProperty;
            }
        }

        /// <summary>
        /// 显示文本
        /// </summary>
        public string Text
        {
            get
            {
                return _privateTextProperty.GetValue();
            }
            set
            {
                _privateTextProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 对应的分行
        /// </summary>
        public BranchBank BranchBank
        {
            // BranchBank is a struct, so this getter returns a copy; changing a field of the
            // result leaves the stored value unchanged.
            get
            {
                return m_BranchBank;
            }
            set
            {
                m_BranchBank = value;
            }
        }
    }
}
