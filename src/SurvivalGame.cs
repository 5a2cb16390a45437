/*
 * Game mode whose GameMode property reports Survival; its per-frame update only forwards to
 * GameBase.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 生存模式。
    /// </summary>
    public class SurvivalGame : GameBase
    {
        public override GameMode GameMode
        {
            get
            {
                return GameMode.Survival;
            }
        }

        public override void Update(float elapseSeconds, float realElapseSeconds)
        {
            // Both elapsed times reach the base unchanged, and no extra per-frame work happens
            // here.
            base.Update(elapseSeconds, realElapseSeconds);
        }
    }
}
