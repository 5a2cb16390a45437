/*
 * Defines a menu form and its model. The model's only state is a text value kept in a
 * Property<string>. Opening the form writes a fixed key into that text and then calls WebRequest.
 */
using GameFramework;
using GameFramework.Event;
using UnityEngine.Events;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class MenuPageModel : UGuiFormModel<MenuPage, MenuPageModel>
    {
        private readonly Property<string> _privateTextProperty = new Property<string>();
        /// <summary>
        /// Exposes the Property object itself, so observers can reach its OnValueChange event. Text
        /// reads and writes the same backing value.
        /// </summary>
        public Property<string> TextProperty
        {
            get { return _privateTextProperty; }
        }

        public string Text
        {
            get { return _privateTextProperty.GetValue(); }
            set { _privateTextProperty.SetValue(value); }
        }
    }

    public class MenuPage : UGuiFormPage<MenuPage,  MenuPageModel>
    {
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // The value goes through TextProperty's SetValue, so anything observing that property
            // sees the key as soon as the form opens.
            Model.Text = "ugui_textBinding";
            WebRequest();
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs args = e as WebRequestSuccessEventArgs;
            Utility.Converter.GetString(args.GetWebResponseBytes());
        }
        public void WebRequest()
        {
        }
        public void Demo()
        {
            
        }
    }
}
