/*
 * Event that carries one System.Type value to its listeners; Fill sets it and returns the same
 * instance for chaining.
 */
using System;
using UnityEngine;
using UnityGameFramework.Runtime;
using GameFramework;
using GameFramework.Event;

namespace StarForce
{
    /// <summary>
    /// 关闭界面事件
    /// </summary>
    public class CloseUIEvent : GameEventArgs
    {
        /// <summary>
        /// Hash of the class's Type object, computed once when the type loads, so every instance
        /// reports the same id.
        /// </summary>
        public static readonly int EventId = typeof(CloseUIEvent).GetHashCode();

        public Type Type;

        public override void Clear()
        {

        }
        public override int Id
        {
            get
            {
                return EventId;
            }
        }
        public CloseUIEvent Fill(Type type)
        {
            Type = type;
            return this;
        }
    }
}
