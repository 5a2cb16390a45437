/*
 * Pairs an account_no string with an integer merchant_types channel code in one value-type
 * message.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace StarForce
{
    public struct SettleMessage
    {
        //账户编号
        public string account_no;
        //收款通道code 8账户编号  56钱包编号
        public int merchant_types;
    }
}
