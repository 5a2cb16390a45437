/*
 * Holds the message list page's bindable state: the rows shown, plus the Refresh and End flags
 * that gate paging requests.
 */
using UnityGameFramework.Runtime;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace StarForce
{
    public class MessageListPageModel : UGuiFormModel<MessageListPage, MessageListPageModel>
    {
        private readonly Collection<MessageItem> _privateMessageItemCollection = new Collection<MessageItem>();
        /// <summary>
        /// Rows in display order. Refresh empties the collection and each page reply appends to its
        /// end.
        /// </summary>
        public Collection<MessageItem> MessageItem
        {
            get
            {
                return _privateMessageItemCollection;
            }
        }

        /// <summary>
        /// True while a page request is in flight; it blocks a second request from the scroll
        /// handler.
        /// </summary>
        private readonly Property<bool> _privateRefreshProperty = new Property<bool>();
        public Property<bool> RefreshProperty
        {
            get
            {
                return _privateRefreshProperty;
            }
        }
        public bool Refresh
        {
            get
            {
                return _privateRefreshProperty.GetValue();
            }
            set
            {
                _privateRefreshProperty.SetValue(value);
            }
        }

        private readonly Property<bool> _privateEndProperty = new Property<bool>();
        public Property<bool> EndProperty
        {
            get
            {
                return _privateEndProperty;
            }
        }
        /// <summary>
        /// Set once a page reply is empty or has fewer than 10 rows, and reset only by a refresh.
        /// While it is true, the scroll handler sends no further page requests.
        /// </summary>
        public bool End
        {
            get
            {
                return _privateEndProperty.GetValue();
            }
            set
            {
                _privateEndProperty.SetValue(value);
            }
        }
    }
}
