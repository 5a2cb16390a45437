/*
 * Holds the bindable state of the QR code page: the selected code tab, a name, whether a T+0 code
 * exists and whether the guide is shown. Each value lives in a readonly Property object exposed as
 * XProperty, next to a plain accessor that reads and writes through GetValue and SetValue. Type1
 * and Type3 set the tab number and then have the page swap its displayed texture.
 */
using System;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class MerchantQRCodePageModel : UGuiFormModel<MerchantQRCodePage, MerchantQRCodePageModel>
    {
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }
        /// <summary>
        /// 1 stands for the codeT+1 image and 3 for the codeT+0 image; the page sets 1 on every
        /// opening.
        /// </summary>
        public int Type
        {
            get
            {
                return _privateTypeProperty.GetValue();
            }
            set
            {
                _privateTypeProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privatenameProperty = new Property<string>();
        public Property<string> nameProperty
        {
            get
            {
                return _privatenameProperty;
            }
        }
        public string name
        {
            get
            {
                return _privatenameProperty.GetValue();
            }
            set
            {
                _privatenameProperty.SetValue(value);
            }
        }

        private readonly Property<bool> _privateTactiveProperty = new Property<bool>();
        public Property<bool> TactiveProperty
        {
            get
            {
                return _privateTactiveProperty;
            }
        }
        /// <summary>
        /// Set by the page from the reply: true only when the reply contained codeT+0.
        /// </summary>
        public bool Tactive
        {
            get
            {
                return _privateTactiveProperty.GetValue();
            }
            set
            {
                _privateTactiveProperty.SetValue(value);
            }
        }

        private readonly Property<bool> _privateGuideProperty = new Property<bool>();
        public Property<bool> GuideProperty
        {
            get
            {
                return _privateGuideProperty;
            }
        }
        /// <summary>
        /// Switched only by OpenGuide and CloseGuide.
        /// </summary>
        public bool Guide
        {
            get
            {
                return _privateGuideProperty.GetValue();
            }
            set
            {
                _privateGuideProperty.SetValue(value);
            }
        }
        public void CloseGuide()
        {
            Guide = false;
        }
        public void OpenGuide()
        {
            Guide = true;
        }

        /// <summary>
        /// Sets the model value first and the page texture second. Both must change together, or
        /// the selected tab and the shown image disagree.
        /// </summary>
        public void Type1()
        {
            Type = 1;
            Page.Type1();
        }
        public void Type3()
        {
            Type = 3;
            Page.Type3();
        }
        public void SaveQrCode()
        {

        }
    }
}
