/*
 * Has the same shape as CashOutMessage: a merchant_code string and an integer type code.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace StarForce
{
    public struct SplitIncome
    {
        //提现账号
        public string merchant_code;
        //123支付宝 5 银行卡
        public int type;
    }
}
