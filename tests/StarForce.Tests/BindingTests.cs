/*
 * Checks the ModelView bindings against real page models. A text binding follows UserName, a
 * toggle binding writes its state back to Agree, and a numeric text binding maps a number to a
 * label. Setting a new context rebinds every widget.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace StarForce.Tests
{
    public class BindingTests
    {
        /// <summary>
        /// Builds a child object under the view that carries a binding of type T, with its Path set
        /// to the model property it shows.
        /// </summary>
        private static T Widget<T>(GameObject view, string path) where T : BaseBinding
        {
            GameObject widget = new GameObject(path);
            widget.transform.SetParent(view.transform);
            T binding = widget.AddComponent<T>();
            binding.Path = path;
            return binding;
        }

        [Fact]
        public void BindingsShowTheModelAndWriteTheToggleBack()
        {
            App.Launch();
            GameObject view = new GameObject("view");
            ModelView modelView = view.AddComponent<ModelView>();
            Text name = Widget<UGUITextBinding>(view, "UserName").GetComponent<Text>();
            Toggle agree = Widget<UGUIToggleBinding>(view, "Agree").GetComponent<Toggle>();
            Text type = Widget<UGUINumTextBinding>(view, "Type").GetComponent<Text>();
            // The label table is the private m_string field, so it is set by reflection. Type 1
            // then shows entry 1, "merchant".
            typeof(UGUINumTextBinding).GetField("m_string", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(type.GetComponent<UGUINumTextBinding>(), new[] { "none", "merchant" });
            RegisterPageModel model = new RegisterPageModel();
            model.UserName = "shop";
            modelView.SetContext(model);
            // SetContext pushes the current values at once, and later property changes reach the
            // text without another call.
            Assert.Equal("shop", name.text);

            model.UserName = "shop two";
            Assert.Equal("shop two", name.text);
            agree.isOn = true;
            Assert.True(model.Agree);
            model.Agree = false;
            Assert.False(agree.isOn);

            MerchantPageModel merchants = new MerchantPageModel();
            merchants.Type = 1;
            modelView.SetContext(merchants);
            Assert.Equal("merchant", type.text);
            // The new context has no UserName, so the name text is left empty.
            Assert.Equal(string.Empty, name.text);
        }
    }
}
