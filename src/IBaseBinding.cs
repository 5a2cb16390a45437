/*
 * Requires implementers to supply an OnContextChange method that takes no arguments and returns
 * nothing.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public interface IBaseBinding
    {
        void OnContextChange();
    }
}
