/*
 * Spins an indicator while the LoadingData passed as userData has IsCloseLoading false, and closes
 * the page on the first update after that flag becomes true.
 */
using DG.Tweening;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class LoadingPage : UGuiFormPage<LoadingPage, LoadingPageModel>
    {
        [SerializeField]
        private RectTransform m_Loading;
        // 加载数据
        private LoadingData m_LoadingData;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            m_LoadingData = (LoadingData)userData;

            // 创建一个会自动播放的旋转动画
            m_Loading.DOLocalRotate(new Vector3(0, 0, -1080), 4, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Flash);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

            // The flag is checked every frame, so userData must be a non-null LoadingData or this
            // throws.
            if (m_LoadingData.IsCloseLoading)
            {
                Close();
            }
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            // Stops the endless rotation where it is; false means the tween is not jumped to its
            // end value.
            m_Loading.DOKill(false);
        }
    }
}
