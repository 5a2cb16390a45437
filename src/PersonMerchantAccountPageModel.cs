/*
 * View model for a multi-step merchant account form on PersonMerchantAccountPage. Type holds the
 * current step: Next moves forward and asks the page for bank info on reaching step 2, while
 * Return moves back and closes the form from step 1 or below. The remaining values are Property
 * wrappers for the form's fields and flags, each exposed both as the wrapper and as a plain
 * property, plus three Collections of list rows. The parameterless button methods forward to the
 * page, and Image1 to Image7 each pass their own fixed index.
 */
using GameFramework;

namespace StarForce
{
    public class PersonMerchantAccountPageModel : UGuiFormModel<PersonMerchantAccountPage, PersonMerchantAccountPageModel>
    {
        /// <summary>
        /// Step counter shared by Return and Next. This class changes it only by adding or
        /// subtracting one, so any other step value, such as a starting one, comes from outside.
        /// </summary>
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }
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
        /// <summary>
        /// The text fields from here through MerchantCategory are plain string slots. This class
        /// neither reads nor checks them; they hold whatever outside code writes.
        /// </summary>
        private readonly Property<string> _privatesocial_credit_codeProperty = new Property<string>();
        public Property<string> social_credit_codeProperty
        {
            get
            {
                return _privatesocial_credit_codeProperty;
            }
        }
        public string social_credit_code
        {
            get
            {
                return _privatesocial_credit_codeProperty.GetValue();
            }
            set
            {
                _privatesocial_credit_codeProperty.SetValue(value);
            }
        }
        /// <summary>
        /// full_name, name and legal_name are three separate values, and none is derived from
        /// another here.
        /// </summary>
        private readonly Property<string> _privatefull_nameProperty = new Property<string>();
        public Property<string> full_nameProperty
        {
            get
            {
                return _privatefull_nameProperty;
            }
        }
        public string full_name
        {
            get
            {
                return _privatefull_nameProperty.GetValue();
            }
            set
            {
                _privatefull_nameProperty.SetValue(value);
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
        private readonly Property<string> _privatelegal_nameProperty = new Property<string>();
        public Property<string> legal_nameProperty
        {
            get
            {
                return _privatelegal_nameProperty;
            }
        }
        public string legal_name
        {
            get
            {
                return _privatelegal_nameProperty.GetValue();
            }
            set
            {
                _privatelegal_nameProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Because this is stored as a string, leading zeros or letters in the number survive
        /// unchanged.
        /// </summary>
        private readonly Property<string> _privatelegal_certification_noProperty = new Property<string>();
        public Property<string> legal_certification_noProperty
        {
            get
            {
                return _privatelegal_certification_noProperty;
            }
        }
        public string legal_certification_no
        {
            get
            {
                return _privatelegal_certification_noProperty.GetValue();
            }
            set
            {
                _privatelegal_certification_noProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Mobile and email are stored as strings with no format rule in this class, so an empty or
        /// malformed value passes through untouched.
        /// </summary>
        private readonly Property<string> _privatecontact_mobileProperty = new Property<string>();
        public Property<string> contact_mobileProperty
        {
            get
            {
                return _privatecontact_mobileProperty;
            }
        }
        public string contact_mobile
        {
            get
            {
                return _privatecontact_mobileProperty.GetValue();
            }
            set
            {
                _privatecontact_mobileProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privatecontact_emailProperty = new Property<string>();
        public Property<string> contact_emailProperty
        {
            get
            {
                return _privatecontact_emailProperty;
            }
        }
        public string contact_email
        {
            get
            {
                return _privatecontact_emailProperty.GetValue();
            }
            set
            {
                _privatecontact_emailProperty.SetValue(value);
            }
        }
        /// <summary>
        /// No member of this class assigns the address, so it holds only what outside code sets.
        /// </summary>
        private readonly Property<string> _privateaddressProperty = new Property<string>();
        public Property<string> addressProperty
        {
            get
            {
                return _privateaddressProperty;
            }
        }
        public string address
        {
            get
            {
                return _privateaddressProperty.GetValue();
            }
            set
            {
                _privateaddressProperty.SetValue(value);
            }
        }
        /// <summary>
        /// This is text only, and no code here ties it to ManagementItem1 or ManagementItem2.
        /// </summary>
        private readonly Property<string> _privateBusinessCategoryProperty = new Property<string>();
        public Property<string> BusinessCategoryProperty
        {
            get
            {
                return _privateBusinessCategoryProperty;
            }
        }
        public string BusinessCategory
        {
            get
            {
                return _privateBusinessCategoryProperty.GetValue();
            }
            set
            {
                _privateBusinessCategoryProperty.SetValue(value);
            }
        }
        /// <summary>
        /// MerchantCategory is separate from the Down flag that SelectMerchantCategory sets; that
        /// method changes no text here.
        /// </summary>
        private readonly Property<string> _privateMerchantCategoryProperty = new Property<string>();
        public Property<string> MerchantCategoryProperty
        {
            get
            {
                return _privateMerchantCategoryProperty;
            }
        }
        public string MerchantCategory
        {
            get
            {
                return _privateMerchantCategoryProperty.GetValue();
            }
            set
            {
                _privateMerchantCategoryProperty.SetValue(value);
            }
        }
        /// <summary>
        /// SelectMerchantCategory sets Down to true and Mask sets it to false; no other member of
        /// this class touches it.
        /// </summary>
        private readonly Property<bool> _privateDownProperty = new Property<bool>();
        public Property<bool> DownProperty
        {
            get
            {
                return _privateDownProperty;
            }
        }
        public bool Down
        {
            get
            {
                return _privateDownProperty.GetValue();
            }
            set
            {
                _privateDownProperty.SetValue(value);
            }
        }
        /// <summary>
        /// No member of this class reads or writes DownType, so its value comes only from code
        /// outside the model.
        /// </summary>
        private readonly Property<int> _privateDownTypeProperty = new Property<int>();
        public Property<int> DownTypeProperty
        {
            get
            {
                return _privateDownTypeProperty;
            }
        }
        public int DownType
        {
            get
            {
                return _privateDownTypeProperty.GetValue();
            }
            set
            {
                _privateDownTypeProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Two independent row collections of ManagementItem; nothing in this class fills, clears
        /// or reads them.
        /// </summary>
        private readonly Collection<ManagementItem> _privateManagementItem1Collection = new Collection<ManagementItem>();
        public Collection<ManagementItem> ManagementItem1
        {
            get
            {
                return _privateManagementItem1Collection;
            }
        }
        private readonly Collection<ManagementItem> _privateManagementItem2Collection = new Collection<ManagementItem>();
        public Collection<ManagementItem> ManagementItem2
        {
            get
            {
                return _privateManagementItem2Collection;
            }
        }
        /// <summary>
        /// The values from MerchantName to BranchName are string slots that no member of this class
        /// reads, so none of them is derived from another.
        /// </summary>
        private readonly Property<string> _privateMerchantNameProperty = new Property<string>();
        public Property<string> MerchantNameProperty
        {
            get
            {
                return _privateMerchantNameProperty;
            }
        }
        public string MerchantName
        {
            get
            {
                return _privateMerchantNameProperty.GetValue();
            }
            set
            {
                _privateMerchantNameProperty.SetValue(value);
            }
        }
        /// <summary>
        /// BankName is a text value separate from the BankNameItem collection; nothing in this
        /// class copies a row into it.
        /// </summary>
        private readonly Property<string> _privateBankNameProperty = new Property<string>();
        public Property<string> BankNameProperty
        {
            get
            {
                return _privateBankNameProperty;
            }
        }
        public string BankName
        {
            get
            {
                return _privateBankNameProperty.GetValue();
            }
            set
            {
                _privateBankNameProperty.SetValue(value);
            }
        }
        /// <summary>
        /// AccountNo and SettlementAccount are separate strings, so setting one leaves the other
        /// unchanged.
        /// </summary>
        private readonly Property<string> _privateAccountNoProperty = new Property<string>();
        public Property<string> AccountNoProperty
        {
            get
            {
                return _privateAccountNoProperty;
            }
        }
        public string AccountNo
        {
            get
            {
                return _privateAccountNoProperty.GetValue();
            }
            set
            {
                _privateAccountNoProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Phone is distinct from contact_mobile; both exist, and neither copies the other here.
        /// </summary>
        private readonly Property<string> _privatePhoneProperty = new Property<string>();
        public Property<string> PhoneProperty
        {
            get
            {
                return _privatePhoneProperty;
            }
        }
        public string Phone
        {
            get
            {
                return _privatePhoneProperty.GetValue();
            }
            set
            {
                _privatePhoneProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateSettlementBankProperty = new Property<string>();
        public Property<string> SettlementBankProperty
        {
            get
            {
                return _privateSettlementBankProperty;
            }
        }
        public string SettlementBank
        {
            get
            {
                return _privateSettlementBankProperty.GetValue();
            }
            set
            {
                _privateSettlementBankProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateSettlementAccountProperty = new Property<string>();
        public Property<string> SettlementAccountProperty
        {
            get
            {
                return _privateSettlementAccountProperty;
            }
        }
        public string SettlementAccount
        {
            get
            {
                return _privateSettlementAccountProperty.GetValue();
            }
            set
            {
                _privateSettlementAccountProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateBranchNameProperty = new Property<string>();
        public Property<string> BranchNameProperty
        {
            get
            {
                return _privateBranchNameProperty;
            }
        }
        public string BranchName
        {
            get
            {
                return _privateBranchNameProperty.GetValue();
            }
            set
            {
                _privateBranchNameProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Down2 is a second flag independent of Down: Mask and SelectMerchantCategory leave it as
        /// it is.
        /// </summary>
        private readonly Property<bool> _privateDown2Property = new Property<bool>();
        public Property<bool> Down2Property
        {
            get
            {
                return _privateDown2Property;
            }
        }
        public bool Down2
        {
            get
            {
                return _privateDown2Property.GetValue();
            }
            set
            {
                _privateDown2Property.SetValue(value);
            }
        }
        /// <summary>
        /// Holds rows of BankNameItem; this class never fills the collection, so any rows come from
        /// outside code.
        /// </summary>
        private readonly Collection<BankNameItem> _privateBankNameItemCollection = new Collection<BankNameItem>();
        public Collection<BankNameItem> BankNameItem
        {
            get
            {
                return _privateBankNameItemCollection;
            }
        }
        /// <summary>
        /// HasAccount is another flag that no member of this class reads or sets.
        /// </summary>
        private readonly Property<bool> _privateHasAccountProperty = new Property<bool>();
        public Property<bool> HasAccountProperty
        {
            get
            {
                return _privateHasAccountProperty;
            }
        }
        public bool HasAccount
        {
            get
            {
                return _privateHasAccountProperty.GetValue();
            }
            set
            {
                _privateHasAccountProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Clears only Down; Down2 and the current step stay unchanged.
        /// </summary>
        public void Mask()
        {
            Down = false;
        }

        /// <summary>
        /// Forwards straight to the page, and the model keeps no state for this action.
        /// </summary>
        public void ReturnFirst()
        {
            Page.ReturnFirst();
        }

        /// <summary>
        /// Down is already true by the time the page's ReturnFirst runs within this call.
        /// </summary>
        public void SelectMerchantCategory()
        {
            Down = true;
            Page.ReturnFirst();
        }
        /// <summary>
        /// Passes no arguments to Page.Send, so the form values stay in this model's Property
        /// wrappers.
        /// </summary>
        public void Send()
        {
            Page.Send();
        }
        /// <summary>
        /// Image1 to Image7 differ only in the fixed index, 1 to 7, that each passes to Page.Image;
        /// Image3, for example, calls Page.Image(3).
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
        /// <summary>
        /// Trace: at step 3, Return sets Type to 2. At step 1 or any lower value, it calls the base
        /// OnTapClose and leaves Type unchanged, so going back from the first step closes the form
        /// instead of reaching 0.
        /// </summary>
        public void Return()
        {
            if (Type <= 1)
            {
                OnTapClose();
                return;
            }
            Type -= 1;
        }
        /// <summary>
        /// Type is incremented before the check, so bank info loads exactly when moving from step 1
        /// to 2. Going from 2 to 3, or returning from 3 to 2, does not reload it.
        /// </summary>
        public void Next()
        {
            Type += 1;
            if (Type == 2)
            {
                // The request goes to the page with no arguments, and Type is already 2 when it
                // runs.
                Page.GetBankInfo();
            }

        }
        /// <summary>
        /// Both of these methods forward to same-named page methods with no arguments and change no
        /// model state.
        /// </summary>
        public void LegalPerson()
        {
            Page.LegalPerson();
        }
        public void BusinessLicenseId()
        {
            Page.BusinessLicenseId();
        }
    }
}
