/*
 * Wraps a single out_trade_no string in a value-type message.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace StarForce
{
    public struct MerchantMsg
    {
        public string out_trade_no;
    }
}
