/*
 * Holds the bound state of an enterprise account form: an integer Type that Return and Next move
 * by one, the enterprise, legal person, bank and transactor text fields, a province picker flag
 * and a bank name list. Each field pairs a private Property<T> with a plain get/set wrapper that
 * reads and writes the same stored value. Provinces and Cancel toggle ProvincesActive, Image1 to
 * Image6 pass their number to Page.Image, and the other methods forward to the page method of the
 * same name. The model itself validates none of the entered text.
 */
using UnityEngine;

namespace StarForce
{
    public class EnterpriseAccountPageModel : UGuiFormModel<EnterpriseAccountPage, EnterpriseAccountPageModel>
    {
        /// <summary>
        /// Return and Next are the only changes to Type in this model, each by exactly one with no
        /// range check, so Return at 0 gives -1 and Next at 0 gives 1.
        /// </summary>
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty => _privateTypeProperty;
        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }


        /// <summary>
        /// Like the other text fields, this holds whatever is written to it; length and format are
        /// not checked in this model.
        /// </summary>
        private readonly Property<string> _privateEnterpriseNameProperty = new Property<string>();
        public Property<string> EnterpriseNameProperty => _privateEnterpriseNameProperty;
        public string EnterpriseName
        {
            get { return _privateEnterpriseNameProperty.GetValue(); }
            set { _privateEnterpriseNameProperty.SetValue(value); }
        }

        private readonly Property<string> _privateEnterpriseBodyStyleProperty = new Property<string>();
        public Property<string> EnterpriseBodyStyleProperty => _privateEnterpriseBodyStyleProperty;
        public string EnterpriseBodyStyle
        {
            get { return _privateEnterpriseBodyStyleProperty.GetValue(); }
            set { _privateEnterpriseBodyStyleProperty.SetValue(value); }
        }

        private readonly Property<string> _privateEnterpriseDocumentTypeProperty = new Property<string>();
        public Property<string> EnterpriseDocumentTypeProperty => _privateEnterpriseDocumentTypeProperty;
        public string EnterpriseDocumentType
        {
            get { return _privateEnterpriseDocumentTypeProperty.GetValue(); }
            set { _privateEnterpriseDocumentTypeProperty.SetValue(value); }
        }

        private readonly Property<string> _privateDocumentTypeProperty = new Property<string>();
        public Property<string> DocumentTypeProperty => _privateDocumentTypeProperty;
        public string DocumentType
        {
            get { return _privateDocumentTypeProperty.GetValue(); }
            set { _privateDocumentTypeProperty.SetValue(value); }
        }


        private readonly Property<string> _privateBusinessLicenseProperty = new Property<string>();
        public Property<string> BusinessLicenseProperty => _privateBusinessLicenseProperty;
        public string BusinessLicense
        {
            get { return _privateBusinessLicenseProperty.GetValue(); }
            set { _privateBusinessLicenseProperty.SetValue(value); }
        }

        private readonly Property<string> _privateAccountOpeningPermitProperty = new Property<string>();
        public Property<string> AccountOpeningPermitProperty => _privateAccountOpeningPermitProperty;
        public string AccountOpeningPermit
        {
            get { return _privateAccountOpeningPermitProperty.GetValue(); }
            set { _privateAccountOpeningPermitProperty.SetValue(value); }
        }

        private readonly Property<string> _privateLegalPersonNameProperty = new Property<string>();
        public Property<string> LegalPersonNameProperty => _privateLegalPersonNameProperty;
        public string LegalPersonName
        {
            get { return _privateLegalPersonNameProperty.GetValue(); }
            set { _privateLegalPersonNameProperty.SetValue(value); }
        }

        /// <summary>
        /// Kept as a string, so an ID with a trailing letter or leading zeros survives unchanged.
        /// </summary>
        private readonly Property<string> _privateLegalPersonIDProperty = new Property<string>();
        public Property<string> LegalPersonIDProperty => _privateLegalPersonIDProperty;
        public string LegalPersonID
        {
            get { return _privateLegalPersonIDProperty.GetValue(); }
            set { _privateLegalPersonIDProperty.SetValue(value); }
        }

        private readonly Property<string> _privateEnterprisePhoneProperty = new Property<string>();
        public Property<string> EnterprisePhoneProperty => _privateEnterprisePhoneProperty;
        public string EnterprisePhone
        {
            get { return _privateEnterprisePhoneProperty.GetValue(); }
            set { _privateEnterprisePhoneProperty.SetValue(value); }
        }

        private readonly Property<string> _privateAccountNameProperty = new Property<string>();
        public Property<string> AccountNameProperty => _privateAccountNameProperty;
        public string AccountName
        {
            get { return _privateAccountNameProperty.GetValue(); }
            set { _privateAccountNameProperty.SetValue(value); }
        }

        private readonly Property<string> _privateSubbranchNameProperty = new Property<string>();
        public Property<string> SubbranchNameProperty => _privateSubbranchNameProperty;
        public string SubbranchName
        {
            get { return _privateSubbranchNameProperty.GetValue(); }
            set { _privateSubbranchNameProperty.SetValue(value); }
        }

        /// <summary>
        /// A string rather than a number, so a bank account keeps its leading zeros and is never
        /// limited by integer range.
        /// </summary>
        private readonly Property<string> _privateBankAccountProperty = new Property<string>();
        public Property<string> BankAccountProperty => _privateBankAccountProperty;
        public string BankAccount
        {
            get { return _privateBankAccountProperty.GetValue(); }
            set { _privateBankAccountProperty.SetValue(value); }
        }

        /// <summary>
        /// Province is separate from ProvincesActive; Provinces and Cancel only show or hide the
        /// picker and never write Province.
        /// </summary>
        private readonly Property<string> _privateProvinceProperty = new Property<string>();
        public Property<string> ProvinceProperty => _privateProvinceProperty;
        public string Province
        {
            get { return _privateProvinceProperty.GetValue(); }
            set { _privateProvinceProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateProvincesActiveProperty = new Property<bool>();
        public Property<bool> ProvincesActiveProperty => _privateProvincesActiveProperty;
        public bool ProvincesActive
        {
            get { return _privateProvincesActiveProperty.GetValue(); }
            set { _privateProvincesActiveProperty.SetValue(value); }
        }

        public void Provinces()
        {
            ProvincesActive = true;
        }

        /// <summary>
        /// Clears only the picker flag; Type and every entered field stay as they were.
        /// </summary>
        public void Cancel()
        {
            ProvincesActive = false;
        }

        private readonly Property<string> _privateTransactorNameProperty = new Property<string>();
        public Property<string> TransactorNameProperty => _privateTransactorNameProperty;
        public string TransactorName
        {
            get { return _privateTransactorNameProperty.GetValue(); }
            set { _privateTransactorNameProperty.SetValue(value); }
        }

        private readonly Property<string> _privateTransactorTelProperty = new Property<string>();
        public Property<string> TransactorTelProperty => _privateTransactorTelProperty;
        public string TransactorTel
        {
            get { return _privateTransactorTelProperty.GetValue(); }
            set { _privateTransactorTelProperty.SetValue(value); }
        }

        private readonly Property<string> _privateTransactorEmailProperty = new Property<string>();
        public Property<string> TransactorEmailProperty => _privateTransactorEmailProperty;
        public string TransactorEmail
        {
            get { return _privateTransactorEmailProperty.GetValue(); }
            set { _privateTransactorEmailProperty.SetValue(value); }
        }

        private readonly Property<string> _privateTransactorIDProperty = new Property<string>();
        public Property<string> TransactorIDProperty => _privateTransactorIDProperty;
        public string TransactorID
        {
            get { return _privateTransactorIDProperty.GetValue(); }
            set { _privateTransactorIDProperty.SetValue(value); }
        }

        /// <summary>
        /// Image1 to Image6 differ only in the number they pass, 1 to 6, so a single page method
        /// serves six image buttons.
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

        /// <summary>
        /// A bound flag that no method in this model reads or sets.
        /// </summary>
        private readonly Property<bool> _privateDownProperty = new Property<bool>();
        public Property<bool> DownProperty => _privateDownProperty;

        public bool Down
        {
            get { return _privateDownProperty.GetValue(); }
            set { _privateDownProperty.SetValue(value); }
        }

        /// <summary>
        /// Bound list of bank name rows; the model only exposes it, so changes to it go through
        /// this property.
        /// </summary>
        private readonly Collection<BankNameItem> _privateBankNameItemCollection = new Collection<BankNameItem>();
        public Collection<BankNameItem> BankNameItem => _privateBankNameItemCollection;

        public void Return()
        {
            Type -= 1;
        }

        public void Next()
        {
            Type += 1;
        }

        /// <summary>
        /// Like the other button forwarders down to Send, this passes no argument and keeps no
        /// state in the model.
        /// </summary>
        public void BodyStyleBtn()
        {
            Page.BodyStyleBtn();
        }

        public void EnterpriseDocumentTypeBtn()
        {
            Page.EnterpriseDocumentTypeBtn();
        }

        public void DocumentTypeBtn()
        {
            Page.DocumentTypeBtn();
        }

        public void Operator()
        {
            Page.Operator();
        }

        public void LegalPerson()
        {
            Page.LegalPerson();
        }

        public void BusinessLicenseId()
        {
            Page.BusinessLicenseId();
        }

        public void Send()
        {
            Page.Send();
        }
    }
}
