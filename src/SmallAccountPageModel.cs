/*
 * Holds the bindable state of the SmallAccountPage form: a step counter Type, text fields for the
 * person, bank card, bank, branch, phone, address and merchant, dropdown flags, and three item
 * collections. Each value is a Property whose getter and setter go through GetValue and SetValue.
 * UI code listens through the matching *Property accessor. Return and Next move between steps, and
 * Return closes the form from the first step. Most other methods only forward a tap to the page,
 * while SelectMerchantCategory and Mask open and close the Down2 dropdown.
 */
using GameFramework.Event;
using GameFramework.Resource;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 内部商户进件
    /// </summary>
    public class SmallAccountPageModel : UGuiFormModel<SmallAccountPage, SmallAccountPageModel>
    {
        /// <summary>
        /// Current step of the form, exposed to listeners through TypeProperty.
        /// </summary>
        readonly Property<int> _privateTypeProperty = new Property<int>();
        #region Property
        public Property<int> TypeProperty
        {
            get { return _privateTypeProperty; }
        }

        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }
        #endregion
        /// <summary>
        /// At Type 1 or lower, Return closes the form. Otherwise it goes back one step, for example
        /// from 3 to 2.
        /// </summary>
        public void Return()
        {
            if (Type <= 1)
            {
                OnTapClose();
            }
            else
            {
                 Type -= 1;
            }
        }
        /// <summary>
        /// No upper bound is applied here, so 3 becomes 4 whatever the number of steps.
        /// </summary>
        public void Next()
        {
            Type += 1;
        }
        readonly Property<string> _privateNameProperty = new Property<string>();
        #region Property
        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }

        public string Name
        {
            get { return _privateNameProperty.GetValue(); }
            set { _privateNameProperty.SetValue(value); }
        }
        #endregion
        readonly Property<string> _privateIDProperty = new Property<string>();
        #region Property
        public Property<string> IDProperty
        {
            get { return _privateIDProperty; }
        }

        public string ID
        {
            get { return _privateIDProperty.GetValue(); }
            set { _privateIDProperty.SetValue(value); }
        }
        #endregion

        readonly Property<string> _privateBankCardProperty = new Property<string>();
        #region Property
        public Property<string> BankCardProperty
        {
            get { return _privateBankCardProperty; }
        }

        public string BankCard
        {
            get { return _privateBankCardProperty.GetValue(); }
            set { _privateBankCardProperty.SetValue(value); }
        }
        #endregion

        /// <summary>
        /// Bank and Branch are separate text fields. The branch list is held in BankNameItem.
        /// </summary>
        readonly Property<string> _privateBankProperty = new Property<string>();
        #region Property
        public Property<string> BankProperty
        {
            get { return _privateBankProperty; }
        }

        public string Bank
        {
            get { return _privateBankProperty.GetValue(); }
            set { _privateBankProperty.SetValue(value); }
        }
        #endregion

        readonly Property<string> _privateBranchProperty = new Property<string>();

        #region Property
        public Property<string> BranchProperty
        {
            get { return _privateBranchProperty; }
        }

        public string Branch
        {
            get { return _privateBranchProperty.GetValue(); }
            set { _privateBranchProperty.SetValue(value); }
        }
        #endregion

        readonly Property<bool> _privateBranchActiveProperty = new Property<bool>();

        #region Property
        public Property<bool> BranchActiveProperty
        {
            get { return _privateBranchActiveProperty; }
        }

        public bool BranchActive
        {
            get { return _privateBranchActiveProperty.GetValue(); }
            set { _privateBranchActiveProperty.SetValue(value); }
        }
        #endregion

        readonly Property<string> _privatePhoneProperty = new Property<string>();

        #region Property
        public Property<string> PhoneProperty
        {
            get { return _privatePhoneProperty; }
        }

        public string Phone
        {
            get { return _privatePhoneProperty.GetValue(); }
            set { _privatePhoneProperty.SetValue(value); }
        }
        #endregion

        /// <summary>
        /// The collection is created once and is read-only, so its entries are changed in place and
        /// never replaced.
        /// </summary>
        readonly Collection<BankNameItem> _privateBankNameItemCollection = new Collection<BankNameItem>();
        #region Collection
        public Collection<BankNameItem> BankNameItem
        {
            get { return _privateBankNameItemCollection; }
        }
        #endregion
        /// <summary>
        /// GetImage and the methods up to Indoor do no work here and only call the page method of
        /// the same name.
        /// </summary>
        public void GetImage()
        {
            Page.GetImage();
        }
        public void Submission()
        {
            Page.Submission();
        }
        public void IDPositive()
        {
            Page.IDPositive();
        }
        public void IDBack()
        {
            Page.IDBack();
        }
        public void Indoor()
        {
            Page.Indoor();
        }

        readonly Property<bool> _privateDownProperty = new Property<bool>();

        #region Property
        public Property<bool> DownProperty
        {
            get { return _privateDownProperty; }
        }

        public bool Down
        {
            get { return _privateDownProperty.GetValue(); }
            set { _privateDownProperty.SetValue(value); }
        }
        #endregion
        /// <summary>
        /// Like the methods above, this only forwards to the page.
        /// </summary>
        public void BankCardPositive()
        {
            Page.BankCardPositive();
        }
        readonly Property<string> _privateaddressProperty = new Property<string>();

        #region Property
        public Property<string> addressProperty
        {
            get { return _privateaddressProperty; }
        }

        public string address
        {
            get { return _privateaddressProperty.GetValue(); }
            set { _privateaddressProperty.SetValue(value); }
        }
        #endregion

        readonly Property<int> _privateDownTypeProperty = new Property<int>();
        #region Property
        public Property<int> DownTypeProperty
        {
            get { return _privateDownTypeProperty; }
        }

        public int DownType
        {
            get { return _privateDownTypeProperty.GetValue(); }
            set { _privateDownTypeProperty.SetValue(value); }
        }
        #endregion

        /// <summary>
        /// ManagementItem1 and ManagementItem2 are two independent lists of the same item type,
        /// each created once.
        /// </summary>
        readonly Collection<ManagementItem> _privateManagementItem1Collection = new Collection<ManagementItem>();
        #region Collection
        public Collection<ManagementItem> ManagementItem1
        {
            get { return _privateManagementItem1Collection; }
        }
        #endregion

        readonly Collection<ManagementItem> _privateManagementItem2Collection = new Collection<ManagementItem>();
        #region Collection
        public Collection<ManagementItem> ManagementItem2
        {
            get { return _privateManagementItem2Collection; }
        }
        #endregion
        /// <summary>
        /// Forwards to the page. SelectMerchantCategory makes the same call after opening Down2.
        /// </summary>
        public void ReturnFirst()
        {
            Page.ReturnFirst();
        }

        readonly Property<string> _privateMerchantNameProperty = new Property<string>();
        #region Property
        public Property<string> MerchantNameProperty
        {
            get { return _privateMerchantNameProperty; }
        }

        public string MerchantName
        {
            get { return _privateMerchantNameProperty.GetValue(); }
            set { _privateMerchantNameProperty.SetValue(value); }
        }
        #endregion

        readonly Property<string> _privateMerchantCategoryProperty = new Property<string>();
        #region Property
        public Property<string> MerchantCategoryProperty
        {
            get { return _privateMerchantCategoryProperty; }
        }

        public string MerchantCategory
        {
            get { return _privateMerchantCategoryProperty.GetValue(); }
            set { _privateMerchantCategoryProperty.SetValue(value); }
        }
        #endregion

        readonly Property<bool> _privateDown2Property = new Property<bool>();
        #region Property
        public Property<bool> Down2Property
        {
            get { return _privateDown2Property; }
        }

        public bool Down2
        {
            get { return _privateDown2Property.GetValue(); }
            set { _privateDown2Property.SetValue(value); }
        }
        #endregion
        /// <summary>
        /// Down2 is set to true before Page.ReturnFirst runs, so that call already sees the
        /// dropdown open.
        /// </summary>
        public void SelectMerchantCategory()
        {
            Down2 = true;
            Page.ReturnFirst();
        }
        /// <summary>
        /// Mask clears only Down2 and leaves Down and DownType as they are.
        /// </summary>
        public void Mask()
        {
            Down2 = false;
        }
    }
}
