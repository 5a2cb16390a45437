/*
 * Pairs a merchant_code string with an integer type code in one value-type message.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace StarForce
{
    public struct CashOutMessage
    {
        //提现账号
        public string merchant_code;
        //123支付宝 5 银行卡
        public int type;
    }
}
