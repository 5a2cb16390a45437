/*
 * Holds the merchant page's observable state: the Type choice, the merchant and settlement row
 * collections, empty-list flags, and a tip panel whose visibility and scale are driven by DOTween.
 * OpenMerchant and OpenSettlement set the tip text and call Open, which shows the panel and grows
 * it from zero to full scale. Mask shrinks the panel back and hides it when the shrink ends. The
 * remaining methods forward to the page.
 */
using DG.Tweening;
using LitJson;
using StarForce;
using UnityEngine;

namespace StarForce
{
    public class MerchantPageModel : UGuiFormModel<MerchantPage, MerchantPageModel>
    {
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get { return _privateTypeProperty; }
        }

        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }

        private readonly Collection<MerchantItem> _privateMerchantItemCollection = new Collection<MerchantItem>();
        public Collection<MerchantItem> MerchantItem
        {
            get { return _privateMerchantItemCollection; }
        }
        private readonly Collection<SettlementItem> _privateSettlementItemCollection = new Collection<SettlementItem>();
        public Collection<SettlementItem> SettlementItem
        {
            get { return _privateSettlementItemCollection; }
        }

        private readonly Property<bool> _privateMerchantEmptyProperty = new Property<bool>();
        public Property<bool> MerchantEmptyProperty
        {
            get { return _privateMerchantEmptyProperty; }
        }

        public bool MerchantEmpty
        {
            get { return _privateMerchantEmptyProperty.GetValue(); }
            set { _privateMerchantEmptyProperty.SetValue(value); }
        }
        private readonly Property<bool> _privateSettlementEmptyProperty = new Property<bool>();
        public Property<bool> SettlementEmptyProperty
        {
            get { return _privateSettlementEmptyProperty; }
        }

        public bool SettlementEmpty
        {
            get { return _privateSettlementEmptyProperty.GetValue(); }
            set { _privateSettlementEmptyProperty.SetValue(value); }
        }
        private readonly Property<bool> _privateTipsProperty = new Property<bool>();
        public Property<bool> TipsProperty
        {
            get { return _privateTipsProperty; }
        }

        public bool Tips
        {
            get { return _privateTipsProperty.GetValue(); }
            set { _privateTipsProperty.SetValue(value); }
        }
        /// <summary>
        /// Scale is the value both tweens animate through their getter and setter lambdas, so each
        /// tween step goes through SetValue.
        /// </summary>
        private readonly Property<Vector3> _privateScaleProperty = new Property<Vector3>();
        public Property<Vector3> ScaleProperty
        {
            get { return _privateScaleProperty; }
        }

        public Vector3 Scale
        {
            get { return _privateScaleProperty.GetValue(); }
            set { _privateScaleProperty.SetValue(value); }
        }

        private readonly Property<string> _privateTextProperty = new Property<string>();
        public Property<string> TextProperty
        {
            get { return _privateTextProperty; }
        }

        public string Text
        {
            get { return _privateTextProperty.GetValue(); }
            set { _privateTextProperty.SetValue(value); }
        }
        public void OpenMerchant()
        {
            // Text is assigned before Open, so the panel already carries the new message when it
            // becomes visible.
            Text = "欢迎使用收单吧！\t收单吧是一款可以快速帮商户开通和管理聚合二维码收款工具！只需操作以下几步即可开通！" +
                "\t1、开通结算账户（通过二维码收款的资金会结算到该账户）\t2、开通商户入网（根据您的商户类型选择对应的开通方式）\t3、张贴您的收款码（当商户被激活，才可使用收款码）";
            Open();
        }
        public void OpenSettlement()
        {
            Text = "结算账户说明\t1、平台在商户开通结算账户时，系统会开通众邦银行二类户用于当日结算！\t2、绑定开通众邦银行二类户的账户，默认为次日结算账户！\t3、小微商户不支持当日结算！\t4、一个身份证下只可开通一个结算账户！";
            Open();
        }
        public void Open()
        {
            Tips = true;
            // Scale is snapped to zero first, so the one-second tween to Vector3.one starts from
            // zero whatever the last scale was.
            Scale = Vector3.zero;
            m_Open = DOTween.To(() => Scale, x => Scale = x, Vector3.one, 1f);
        }
        public void Mask()
        {
            // && binds tighter than ||, so this returns if either tween exists and is playing. For
            // example, Mask called 0.4 seconds after Open is ignored, while one called after the
            // one-second grow finishes starts the shrink.
            if (m_Open != null && m_Open.IsPlaying() || m_Close != null && m_Close.IsPlaying())
            {
                return;
            }
            // Tips is cleared only in OnComplete, so the panel stays shown while it shrinks and
            // hides once Scale reaches zero.
            m_Close = DOTween.To(() => Scale, x => Scale = x, Vector3.zero, 1f).OnComplete(() =>
            {
                Tips = false;
            });
        }

        /// <summary>
        /// Both tweeners are null until the first Open or Mask call, which is why Mask checks for
        /// null before calling IsPlaying.
        /// </summary>
        DG.Tweening.Tweener m_Open;
        DG.Tweening.Tweener m_Close;
        /// <summary>
        /// The four commands below forward to the page methods of the same name.
        /// </summary>
        public void AddMerchant()
        {
            Page.AddMerchant();
        }
        public void AddSettlement()
        {
            Page.AddSettlement();
        }
        public void Management()
        {
            Page.Management();
        }
        public void Settlement()
        {
            Page.Settlement();
        }
    }
}
