/*
 * Holds the observable state of the personal account form. Each value sits in a Property cell that
 * is exposed both as the cell itself, for binding, and as a plain property that reads and writes
 * that cell. PersonalAccountPage subscribes to the Bank and Branch cells and writes the dropdown,
 * label and button flags. The view's buttons call the methods at the end, which forward to the
 * page. Type steps the form forward and back by one and is reset to 0 by a failed Submission field
 * check.
 */
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// 个人账户数据模型
    /// </summary>
    public class PersonalAccountPageModel : UGuiFormModel<PersonalAccountPage, PersonalAccountPageModel>
    {
        /// <summary>
        /// 流程控制
        /// </summary>
        private readonly Property<int> _privateTypeProperty = new Property<int>();

        /// <summary>
        /// Type is the current step of the form. Next and Return move it by exactly one with no
        /// bound applied here, and a failed Submission field check sets it to 0.
        /// </summary>
        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }

        /// <summary>
        /// 流程控制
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

        /// <summary>
        /// 返回
        /// </summary>
        public void Return()
        {
            Type -= 1;
        }

        /// <summary>
        /// 下一个
        /// </summary>
        public void Next()
        {
            Type += 1;
        }

        /// <summary>
        /// 姓名
        /// </summary>
        private readonly Property<string> _privateNameProperty = new Property<string>();

        /// <summary>
        /// Name is typed by the user or filled from legalName in the merchantLicenseCode reply.
        /// GetCode and Submission both refuse an empty value and send it as name.
        /// </summary>
        public Property<string> NameProperty
        {
            get
            {
                return _privateNameProperty;
            }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name
        {
            get
            {
                return _privateNameProperty.GetValue();
            }
            set
            {
                _privateNameProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 身份证号
        /// </summary>
        private readonly Property<string> _privateIDProperty = new Property<string>();

        /// <summary>
        /// ID is the ID card number, typed by the user or filled from legalCertificationNo after a
        /// photo is recognized. Both requests send it as id_no.
        /// </summary>
        public Property<string> IDProperty
        {
            get
            {
                return _privateIDProperty;
            }
        }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string ID
        {
            get
            {
                return _privateIDProperty.GetValue();
            }
            set
            {
                _privateIDProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 银行卡号
        /// </summary>
        private readonly Property<string> _privateBankCardProperty = new Property<string>();

        /// <summary>
        /// BankCard is sent as bank_acct_no by both GetCode and Submission, and both require it.
        /// </summary>
        public Property<string> BankCardProperty
        {
            get
            {
                return _privateBankCardProperty;
            }
        }

        /// <summary>
        /// 银行卡号
        /// </summary>
        public string BankCard
        {
            get
            {
                return _privateBankCardProperty.GetValue();
            }
            set
            {
                _privateBankCardProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 银行名称
        /// </summary>
        private readonly Property<string> _privateBankProperty = new Property<string>();

        /// <summary>
        /// Bank drives the branch lookup: the page's Change runs on its changes, sets BranchActive
        /// from its length, and puts it before the branch text in every getBankNo query.
        /// </summary>
        public Property<string> BankProperty
        {
            get
            {
                return _privateBankProperty;
            }
        }

        /// <summary>
        /// 银行名称
        /// </summary>
        public string Bank
        {
            get
            {
                return _privateBankProperty.GetValue();
            }
            set
            {
                _privateBankProperty.SetValue(value);
            }
        }
        /// <summary>
        /// 银行分行
        /// </summary>
        private readonly Property<string> _privateBranchProperty = new Property<string>();

        /// <summary>
        /// Branch is the text of the branch field. Edits run the page's Branch handler, Select
        /// writes a picked entry's name here, and Change sets it to null when Bank becomes empty.
        /// </summary>
        public Property<string> BranchProperty
        {
            get
            {
                return _privateBranchProperty;
            }
        }

        /// <summary>
        /// 银行分行
        /// </summary>
        public string Branch
        {
            get
            {
                return _privateBranchProperty.GetValue();
            }
            set
            {
                _privateBranchProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 银行显示隐藏
        /// </summary>
        private readonly Property<bool> _privateBranchActiveProperty = new Property<bool>();

        /// <summary>
        /// BranchActive is false on open and afterwards is true exactly when Bank is non-empty.
        /// </summary>
        public Property<bool> BranchActiveProperty
        {
            get
            {
                return _privateBranchActiveProperty;
            }
        }

        /// <summary>
        /// 银行显示隐藏
        /// </summary>
        public bool BranchActive
        {
            get
            {
                return _privateBranchActiveProperty.GetValue();
            }
            set
            {
                _privateBranchActiveProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 电话号码
        /// </summary>
        private readonly Property<string> _privatePhoneProperty = new Property<string>();

        /// <summary>
        /// Phone is sent as mobile and is required by both GetCode and Submission.
        /// </summary>
        public Property<string> PhoneProperty
        {
            get
            {
                return _privatePhoneProperty;
            }
        }

        /// <summary>
        /// 电话号码
        /// </summary>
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

        /// <summary>
        /// 验证码
        /// </summary>
        private readonly Property<string> _privateVerificationProperty = new Property<string>();

        /// <summary>
        /// Verification holds the SMS code, which Submission requires and sends as sms_code.
        /// </summary>
        public Property<string> VerificationProperty
        {
            get
            {
                return _privateVerificationProperty;
            }
        }

        /// <summary>
        /// 验证码
        /// </summary>
        public string Verification
        {
            get
            {
                return _privateVerificationProperty.GetValue();
            }
            set
            {
                _privateVerificationProperty.SetValue(value);
            }
        }
        /// <summary>
        /// 银行名称
        /// </summary>
        private readonly Collection<BankNameItem> _privateBankNameItemCollection = new Collection<BankNameItem>();

        /// <summary>
        /// BankNameItem is the dropdown list. Each successful getBankNo reply clears it and adds
        /// one entry per returned row, each wired to the page's Select.
        /// </summary>
        public Collection<BankNameItem> BankNameItem
        {
            get
            {
                return _privateBankNameItemCollection;
            }
        }

        /// <summary>
        /// 银行下拉框显示隐藏
        /// </summary>
        private readonly Property<bool> _privateDownProperty = new Property<bool>();

        /// <summary>
        /// Down shows the dropdown. It is true while the branch text is non-empty, and false when
        /// that text is empty, after a pick, and on open.
        /// </summary>
        public Property<bool> DownProperty
        {
            get
            {
                return _privateDownProperty;
            }
        }

        /// <summary>
        /// 银行下拉框显示隐藏
        /// </summary>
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
        /// 获取验证码文本
        /// </summary>
        private readonly Property<string> _privateCodeTextProperty = new Property<string>();

        /// <summary>
        /// CodeText is rewritten every frame by the page's OnUpdate, with either the idle text or
        /// the seconds left.
        /// </summary>
        public Property<string> CodeTextProperty
        {
            get
            {
                return _privateCodeTextProperty;
            }
        }

        /// <summary>
        /// 获取验证码文本
        /// </summary>
        public string CodeText
        {
            get
            {
                return _privateCodeTextProperty.GetValue();
            }
            set
            {
                _privateCodeTextProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 验证码按钮
        /// </summary>
        private readonly Property<bool> _privateGetCodeBtnProperty = new Property<bool>();

        /// <summary>
        /// GetCodeBtn is true while the SMS countdown runs and false otherwise.
        /// </summary>
        public Property<bool> GetCodeBtnProperty
        {
            get
            {
                return _privateGetCodeBtnProperty;
            }
        }

        /// <summary>
        /// 验证码按钮
        /// </summary>
        public bool GetCodeBtn
        {
            get
            {
                return _privateGetCodeBtnProperty.GetValue();
            }
            set
            {
                _privateGetCodeBtnProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 所有点击方法绑定
        /// </summary>
        public void GetImage()
        {
            // These button bindings only forward to the page method of the same name; the checks
            // and requests happen there.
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

        public void GetCode()
        {
            Page.GetCode();
        }
    }
}
