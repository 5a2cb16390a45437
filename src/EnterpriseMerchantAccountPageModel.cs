/*
 * A form model for an enterprise merchant account-opening page, driven by a numeric step value. It
 * holds the form's fields as Property and Collection objects, and nearly every action method
 * forwards to the paired page through Page. Return and Next move the step back and forth, and Next
 * asks the page for bank information on reaching step 2. Mask and SelectMerchantCategory toggle
 * the Down flag, so they share that state.
 */
using UnityEngine;
using GameFramework;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using DG.Tweening;
using System;
using Newtonsoft.Json;

namespace StarForce
{
    /// <summary>
    /// 商户开户页数据模型
    /// </summary>
    public class EnterpriseMerchantAccountPageModel : UGuiFormModel<EnterpriseMerchantAccountPage, EnterpriseMerchantAccountPageModel>
    {
        #region 属性声明
        /// <summary>
        /// Current step of the flow; Return and Next are its only writers here, and Next fetches
        /// bank info when it reaches 2.
        /// </summary>
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty => _privateTypeProperty;
        /// <summary>
        /// Each plain property like this one reads and writes through its backing Property object;
        /// the object itself is also public for callers that need it rather than the raw value.
        /// </summary>
        public int Type { get => _privateTypeProperty.GetValue(); set => _privateTypeProperty.SetValue(value); }

        private readonly Property<string> _privatesocial_credit_codeProperty = new Property<string>();
        public Property<string> social_credit_codeProperty => _privatesocial_credit_codeProperty;
        public string social_credit_code { get => _privatesocial_credit_codeProperty.GetValue(); set => _privatesocial_credit_codeProperty.SetValue(value); }

        private readonly Property<string> _privatefull_nameProperty = new Property<string>();
        public Property<string> full_nameProperty => _privatefull_nameProperty;
        public string full_name { get => _privatefull_nameProperty.GetValue(); set => _privatefull_nameProperty.SetValue(value); }

        private readonly Property<string> _privatenameProperty = new Property<string>();
        public Property<string> nameProperty => _privatenameProperty;
        public string name { get => _privatenameProperty.GetValue(); set => _privatenameProperty.SetValue(value); }

        private readonly Property<string> _privatelegal_nameProperty = new Property<string>();
        public Property<string> legal_nameProperty => _privatelegal_nameProperty;
        public string legal_name { get => _privatelegal_nameProperty.GetValue(); set => _privatelegal_nameProperty.SetValue(value); }

        private readonly Property<string> _privatelegal_certification_noProperty = new Property<string>();
        public Property<string> legal_certification_noProperty => _privatelegal_certification_noProperty;
        public string legal_certification_no { get => _privatelegal_certification_noProperty.GetValue(); set => _privatelegal_certification_noProperty.SetValue(value); }

        private readonly Property<string> _privatecontact_mobileProperty = new Property<string>();
        public Property<string> contact_mobileProperty => _privatecontact_mobileProperty;
        public string contact_mobile { get => _privatecontact_mobileProperty.GetValue(); set => _privatecontact_mobileProperty.SetValue(value); }

        private readonly Property<string> _privatecontact_emailProperty = new Property<string>();
        public Property<string> contact_emailProperty => _privatecontact_emailProperty;
        public string contact_email { get => _privatecontact_emailProperty.GetValue(); set => _privatecontact_emailProperty.SetValue(value); }

        private readonly Property<string> _privateaddressProperty = new Property<string>();
        public Property<string> addressProperty => _privateaddressProperty;
        public string address { get => _privateaddressProperty.GetValue(); set => _privateaddressProperty.SetValue(value); }

        private readonly Property<string> _privateMerchantCategoryProperty = new Property<string>();
        public Property<string> MerchantCategoryProperty => _privateMerchantCategoryProperty;
        public string MerchantCategory { get => _privateMerchantCategoryProperty.GetValue(); set => _privateMerchantCategoryProperty.SetValue(value); }

        /// <summary>
        /// Set to true by SelectMerchantCategory and back to false by Mask; no other method here
        /// writes it.
        /// </summary>
        private readonly Property<bool> _privateDownProperty = new Property<bool>();
        public Property<bool> DownProperty => _privateDownProperty;
        public bool Down { get => _privateDownProperty.GetValue(); set => _privateDownProperty.SetValue(value); }

        /// <summary>
        /// Neither this value nor Down2 is read or written by any method in this model.
        /// </summary>
        private readonly Property<int> _privateDownTypeProperty = new Property<int>();
        public Property<int> DownTypeProperty => _privateDownTypeProperty;
        public int DownType { get => _privateDownTypeProperty.GetValue(); set => _privateDownTypeProperty.SetValue(value); }

        /// <summary>
        /// Two separate item collections, created once and never replaced, so callers always get
        /// the same instances; this model never fills them.
        /// </summary>
        private readonly Collection<ManagementItem> _privateManagementItem1Collection = new Collection<ManagementItem>();
        public Collection<ManagementItem> ManagementItem1 => _privateManagementItem1Collection;

        private readonly Collection<ManagementItem> _privateManagementItem2Collection = new Collection<ManagementItem>();
        public Collection<ManagementItem> ManagementItem2 => _privateManagementItem2Collection;

        private readonly Property<string> _privateMerchantNameProperty = new Property<string>();
        public Property<string> MerchantNameProperty => _privateMerchantNameProperty;
        public string MerchantName { get => _privateMerchantNameProperty.GetValue(); set => _privateMerchantNameProperty.SetValue(value); }

        private readonly Property<string> _privateBankNameProperty = new Property<string>();
        public Property<string> BankNameProperty => _privateBankNameProperty;
        public string BankName { get => _privateBankNameProperty.GetValue(); set => _privateBankNameProperty.SetValue(value); }

        private readonly Property<string> _privateAccountNoProperty = new Property<string>();
        public Property<string> AccountNoProperty => _privateAccountNoProperty;
        public string AccountNo { get => _privateAccountNoProperty.GetValue(); set => _privateAccountNoProperty.SetValue(value); }

        private readonly Property<string> _privatePhoneProperty = new Property<string>();
        public Property<string> PhoneProperty => _privatePhoneProperty;
        public string Phone { get => _privatePhoneProperty.GetValue(); set => _privatePhoneProperty.SetValue(value); }

        private readonly Property<string> _privateSettlementBankProperty = new Property<string>();
        public Property<string> SettlementBankProperty => _privateSettlementBankProperty;
        public string SettlementBank { get => _privateSettlementBankProperty.GetValue(); set => _privateSettlementBankProperty.SetValue(value); }

        private readonly Property<string> _privateSettlementAccountProperty = new Property<string>();
        public Property<string> SettlementAccountProperty => _privateSettlementAccountProperty;
        public string SettlementAccount { get => _privateSettlementAccountProperty.GetValue(); set => _privateSettlementAccountProperty.SetValue(value); }

        private readonly Property<string> _privateBranchNameProperty = new Property<string>();
        public Property<string> BranchNameProperty => _privateBranchNameProperty;
        public string BranchName { get => _privateBranchNameProperty.GetValue(); set => _privateBranchNameProperty.SetValue(value); }

        private readonly Property<bool> _privateDown2Property = new Property<bool>();
        public Property<bool> Down2Property => _privateDown2Property;
        public bool Down2 { get => _privateDown2Property.GetValue(); set => _privateDown2Property.SetValue(value); }

        /// <summary>
        /// Bank name items live in one collection made when the model is built; no method here adds
        /// to it or clears it.
        /// </summary>
        private readonly Collection<BankNameItem> _privateBankNameItemCollection = new Collection<BankNameItem>();
        public Collection<BankNameItem> BankNameItem => _privateBankNameItemCollection;

        /// <summary>
        /// Nothing in this model sets this flag, so its value comes from whoever holds the model.
        /// </summary>
        private readonly Property<bool> _privateHasAccountProperty = new Property<bool>();
        public Property<bool> HasAccountProperty => _privateHasAccountProperty;
        public bool HasAccount { get => _privateHasAccountProperty.GetValue(); set => _privateHasAccountProperty.SetValue(value); }

        #endregion 属性声明
        #region Mask遮罩关闭选择类型
        /// <summary>
        /// Clears Down and does nothing else; it undoes the flag that SelectMerchantCategory
        /// raises.
        /// </summary>
        public void Mask()
        {
            Down = false;
        }
        #endregion 遮罩关闭选择类型
        #region 客户类型商户分类
        /// <summary>
        /// Passes straight through to the page, with no change to model state.
        /// </summary>
        public void ReturnFirst()
        {
            Page.ReturnFirst();
        }
        /// <summary>
        /// Raises Down first and then makes the same page call as ReturnFirst, so the page already
        /// sees Down as true when that call runs.
        /// </summary>
        public void SelectMerchantCategory()
        {
            Down = true;
            Page.ReturnFirst();
        }
        #endregion 客户类型商户分类
        #region 获取验证码，同意接受会员规则及隐私政策，完成开户；按钮
        /// <summary>
        /// One shared entry point for the send-code, accept-rules and finish buttons; the page
        /// alone decides what happens.
        /// </summary>
        public void Send()
        {
            Page.Send();
        }
        #endregion 获取验证码，同意接受会员规则及隐私政策 完成开户 按钮
        #region 点击修改图片显示提示弹窗
        /// <summary>
        /// Image1 through Image7 each pass a fixed number from 1 to 7 to the page's Image method,
        /// and that number is the only difference between them.
        /// </summary>
        public void Image1()
        {
            Page.Image(1);
        }
        public void Image2()
        {
            Page.Image(2);
        }
        public void Image3()
        {
            Page.Image(3);
        }
        public void Image4()
        {
            Page.Image(4);
        }
        public void Image5()
        {
            Page.Image(5);
        }
        public void Image6()
        {
            Page.Image(6);
        }
        public void Image7()
        {
            Page.Image(7);
        }
        #endregion 点击修改图片显示提示弹窗
        #region 上一步下一步
        /// <summary>
        /// Steps back one stage, or closes the form once no earlier step is left.
        /// </summary>
        public void Return()
        {
            // Any value of 1 or below closes the form and leaves Type as it is; for example, 1
            // closes while 3 becomes 2.
            if (Type <= 1)
            {
                OnTapClose();
                return;
            }
            // Going back never calls GetBankInfo, even on landing at 2, because only Next checks
            // for that step.
            Type -= 1;
        }
        /// <summary>
        /// Moves forward one step; this method sets no upper limit on Type.
        /// </summary>
        public void Next()
        {
            Type += 1;
            // Compares after the increment, so only a move from 1 to 2 loads bank info; a move
            // from 2 to 3 skips it.
            if (Type == 2)
            {
                //获取银行账户信息
                Page.GetBankInfo();
            }
        }
        #endregion
        #region 按钮功能
        /// <summary>
        /// OfficialSeal, LegalPerson and BusinessLicenseId each pass straight to the page method of
        /// the same name and change no model state.
        /// </summary>
        public void OfficialSeal()
        {
            Page.OfficialSeal();
        }
        public void LegalPerson()
        {
            Page.LegalPerson();
        }
        public void BusinessLicenseId()
        {
            Page.BusinessLicenseId();
        }
        #endregion 按钮功能
    }
}
