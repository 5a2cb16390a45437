/*
 * Shows a drop-down list built from a List<DownMessage> passed as userData, and reports the chosen
 * entry through an OnDownClickEvent. OnOpen makes each entry with a non-negative Id into a
 * clickable DownItem. A click fires the event with that entry's Id, the menu tag and its message,
 * then closes the page, and OnClose empties the list.
 */
using GameFramework;
using System.Collections.Generic;
using UnityEngine;

namespace StarForce
{
    public class DownItem : ItemContext
    {
        private readonly Property<string> _privateTextProperty = new Property<string>();
        public Property<string> TextProperty => _privateTextProperty;

        public string Text
        {
            get { return _privateTextProperty.GetValue(); }
            set { _privateTextProperty.SetValue(value); }
        }

        /// <summary>
        /// Keeps the whole source entry so a click can report its Id and Message, not only the
        /// shown text.
        /// </summary>
        private DownMessage m_Message;

        public DownMessage Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }
    }

    /// <summary>
    /// 下拉菜单
    /// </summary>
    public class DownPageModel : UGuiFormModel<DownPage, DownPageModel>
    {
        private readonly Collection<DownItem> _privateDownItemCollection = new Collection<DownItem>();
        public Collection<DownItem> DownItem => _privateDownItemCollection;
    }

    public class DownPage : UGuiFormPage<DownPage, DownPageModel>
    {
        /// <summary>
        /// This holds the id of an entry with a negative Id, which is used as a menu tag and not as
        /// a row. If there are several, the last one wins; if none, it is 0 for that open.
        /// </summary>
        int m_Id = 0;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            m_Id = 0;

            // Any other userData, including null, closes the page without adding rows.
            if (userData is List<DownMessage> _messages)
            {
                for (int i = 0; i < _messages.Count; i++)
                {
                    if (_messages[i].Id < 0)
                    {
                        m_Id = _messages[i].Id;
                    }
                    else
                    {
                        DownItem _item = new DownItem() { Text = _messages[i].Text, Message = _messages[i] };
                        _item.OnItemClick += Click;
                        Model.DownItem.Add(_item);
                    }
                }
            }
            else
            {
                Close();
            }
        }

        private void Click(ItemContext obj)
        {
            DownItem _item = obj as DownItem;
            // The Message string may be null when the entry was built without one, since that is
            // the constructor's default.
            GameEntry.Event.Fire(this, ReferencePool.Acquire<OnDownClickEvent>().Fill(_item.Message.Id, m_Id, _item.Message.Message));
            Close();
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // OnOpen only adds rows, so clearing here stops a reopened menu from also showing the
            // previous rows.
            Model.DownItem.Clear();
        }
    }

    public struct DownMessage
    {
        public int Id;
        public string Text;
        public string Message;

        public DownMessage(int id, string text, string message = null)
        {
            Id = id;
            Text = text;
            Message = message;
        }
    }
}
