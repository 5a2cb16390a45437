/*
 * Bundles an integer type code, a DateTime, a message string, a trade number and a merchant_types
 * string into one value-type message.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace StarForce
{
    public struct RecordExamineMessage
    {
        //3 企业 4 小微
        public int Type;
        
        public DateTime DateTime;
        public string Msg;
        public string out_trade_no;
        public string merchant_types;//1 5 8平台
    }
}
