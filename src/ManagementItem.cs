/*
 * A list-row view model that keeps its display text in a Property wrapper and its Id in a plain
 * field, so only the text goes through GetValue and SetValue.
 */
using GameFramework;

namespace StarForce
{
    public class ManagementItem : ItemContext
    {
        private readonly Property<string> _privateTextProperty = new Property<string>();
        private string m_ID;

        public Property<string> TextProperty
        {
            get
            {
                return _privateTextProperty;
            }
        }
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
        public string Id
        {
            set { m_ID = value; }
            get { return m_ID; }
        }
    }
}
