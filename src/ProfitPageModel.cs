/*
 * Holds the observable state of the commission page: a Type that chooses which balance request the
 * page sends, five amount strings already formatted by ProfitPage.Money, and three button methods
 * that forward to the page. Each value has a Property cell for binding plus a plain property that
 * reads and writes it.
 */
namespace StarForce
{
    /// <summary>
    /// 佣金页面数据模型
    /// </summary>
    public class ProfitPageModel : UGuiFormModel<ProfitPage, ProfitPageModel>
    {
        /// <summary>
        /// 切换区分个人 单个
        /// </summary>
        private readonly Property<int> _privateTypeProperty = new Property<int>();

        /// <summary>
        /// Type comes from the SplitIncome passed to ProfitPage.OnOpen; 1 selects the balance
        /// request and 2 selects singleBalance.
        /// </summary>
        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }

        /// <summary>
        /// 切换区分个人 单个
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
        /// 不可用余额
        /// </summary>
        private readonly Property<string> _privateun_available_amountProperty = new Property<string>();

        /// <summary>
        /// un_available_amount is filled from both replies, as text such as "123.45" or "0".
        /// </summary>
        public Property<string> un_available_amountProperty
        {
            get
            {
                return _privateun_available_amountProperty;
            }
        }

        /// <summary>
        /// 不可用余额
        /// </summary>
        public string un_available_amount
        {
            get
            {
                return _privateun_available_amountProperty.GetValue();
            }
            set
            {
                _privateun_available_amountProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        private readonly Property<string> _privatetask_amountProperty = new Property<string>();

        /// <summary>
        /// task_amount is filled only by the balance reply, so on a type 2 page it keeps whatever
        /// it held before.
        /// </summary>
        public Property<string> task_amountProperty
        {
            get
            {
                return _privatetask_amountProperty;
            }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public string task_amount
        {
            get
            {
                return _privatetask_amountProperty.GetValue();
            }
            set
            {
                _privatetask_amountProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 在途金额
        /// </summary>
        private readonly Property<string> _privatein_transit_amountProperty = new Property<string>();

        /// <summary>
        /// in_transit_amount is filled from both replies in the same format.
        /// </summary>
        public Property<string> in_transit_amountProperty
        {
            get
            {
                return _privatein_transit_amountProperty;
            }
        }

        /// <summary>
        /// 在途金额
        /// </summary>
        public string in_transit_amount
        {
            get
            {
                return _privatein_transit_amountProperty.GetValue();
            }
            set
            {
                _privatein_transit_amountProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 可用余额
        /// </summary>
        private readonly Property<string> _privateavailable_amountProperty = new Property<string>();

        /// <summary>
        /// available_amount is filled from both replies in the same format.
        /// </summary>
        public Property<string> available_amountProperty
        {
            get
            {
                return _privateavailable_amountProperty;
            }
        }

        /// <summary>
        /// 可用余额
        /// </summary>
        public string available_amount
        {
            get
            {
                return _privateavailable_amountProperty.GetValue();
            }
            set
            {
                _privateavailable_amountProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 账户余额
        /// </summary>
        private readonly Property<string> _privatecurrent_balProperty = new Property<string>();

        /// <summary>
        /// current_bal is filled from both replies in the same format.
        /// </summary>
        public Property<string> current_balProperty
        {
            get
            {
                return _privatecurrent_balProperty;
            }
        }

        /// <summary>
        /// 账户余额
        /// </summary>
        public string current_bal
        {
            get
            {
                return _privatecurrent_balProperty.GetValue();
            }
            set
            {
                _privatecurrent_balProperty.SetValue(value);
            }
        }

        /// <summary>
        /// 提现
        /// </summary>
        public void CashOut()
        {
            // The three button methods only forward to the page, which opens the matching form
            // with the merchant code.
            Page.CashOut();
        }

        /// <summary>
        /// 查看任务
        /// </summary>
        public void Task()
        {
            Page.Task();
        }

        /// <summary>
        /// 提现订单
        /// </summary>
        public void CashOutOrder()
        {
            Page.CashOutOrder();
        }
    }
}
