/*
 * Opening the form writes false under the "FirstShow" setting; closing only runs the base
 * behaviour.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Sound;
using Newtonsoft.Json.Linq;
using StarForce;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class FristShowPage : UGuiFormPage<FristShowPage, FristShowPageModel>
    {
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            GameEntry.Setting.SetBool("FirstShow", false);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
        }
    }
}
