/*
 * View model for PaymentCodePage. NoActive marks an empty code list and CodeItemList holds the
 * rows. Tips and Scale drive a popup: Open grows it from zero to full size, and Mask shrinks it
 * back, hiding it only after the shrink ends.
 */
using DG.Tweening;
using GameFramework;
using UnityEngine;

namespace StarForce
{
    public class PaymentCodePageModel : UGuiFormModel<PaymentCodePage, PaymentCodePageModel>
    {
        private readonly Property<bool> _privateNoActiveProperty = new Property<bool>();
        public Property<bool> NoActiveProperty
        {
            get
            {
                return _privateNoActiveProperty;
            }
        }
        public bool NoActive
        {
            get
            {
                return _privateNoActiveProperty.GetValue();
            }
            set
            {
                _privateNoActiveProperty.SetValue(value);
            }
        }
        private readonly Collection<CodeItem> _privateCodeItemListCollection = new Collection<CodeItem>();
        public Collection<CodeItem> CodeItemList
        {
            get
            {
                return _privateCodeItemListCollection;
            }
        }
        private readonly Property<bool> _privateTipsProperty = new Property<bool>();
        public Property<bool> TipsProperty
        {
            get
            {
                return _privateTipsProperty;
            }
        }
        public bool Tips
        {
            get
            {
                return _privateTipsProperty.GetValue();
            }
            set
            {
                _privateTipsProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Holds the latest open and close tweens so Mask can tell whether either animation is
        /// still running.
        /// </summary>
        Tweener m_Open, m_Close;
        private readonly Property<Vector3> _privateScaleProperty = new Property<Vector3>();
        public Property<Vector3> ScaleProperty
        {
            get
            {
                return _privateScaleProperty;
            }
        }
        public Vector3 Scale
        {
            get
            {
                return _privateScaleProperty.GetValue();
            }
            set
            {
                _privateScaleProperty.SetValue(value);
            }
        }
        public void Open()
        {
            Tips = true;
            Scale = Vector3.zero;
            // DOTween animates Scale from zero to Vector3.one over one second, writing each step
            // through the Scale setter.
            m_Open = DOTween.To(() => { return Scale; }, x => Scale = x, Vector3.one, 1);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the check reads as (open playing) or (close
        /// playing); a null tween counts as not playing.
        /// </summary>
        public void Mask()
        {
            //阻止重复点击GameObjectActive的动画参数原因
            if (m_Open != null && m_Open.IsPlaying() || (m_Close != null && m_Close.IsPlaying()))
                return;
            //效果实现
            m_Close = DOTween.To(() => { return Scale; }, x => Scale = x, Vector3.zero, 1).OnComplete(
                delegate ()
                {
                    // Tips turns false only when the shrink completes, so the popup stays visible
                    // while it animates down to zero.
                    Tips = false;
                });
        }
    }
}
