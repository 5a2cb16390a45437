/*
 * Holds a Name string and an out_trade_no string together in one value-type message.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace StarForce
{
    public struct ActiveAccountMessage
    {
        public string Name;
        public string out_trade_no;
    }
}
