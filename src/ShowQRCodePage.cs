/*
 * Runs a camera QR scan inside a page. OnOpen clears any old result, hands two RawImages to the
 * shared SweepQrCodeComponent, starts scanning and loops a scan-line tween. OnUpdate checks the
 * component's m_Result each frame. When it finds a non-empty result, it fires a SweepQrCodeEvent
 * with it, vibrates and closes the page. OnClose clears the result, kills the tween and stops the
 * scan. The model only forwards the close and rotate taps.
 */
using System;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityGameFramework.Runtime;
using DG.Tweening;
using GameFramework;

namespace StarForce
{
    public class ShowQRCodePageModel : UGuiFormModel<ShowQRCodePage, ShowQRCodePageModel>
    {
        readonly Property<string> _privateNameProperty = new Property<string>();
        #region Property
        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }

        public string Name
        {
            get { return _privateNameProperty.GetValue(); }
            set { _privateNameProperty.SetValue(value); }
        }
        #endregion
        public void ClosePage()
        {
            OnTapClose();
        }
        public void ChangeRotation()
        {
            Page.ChangeRotation();
        }
    }
    public class ShowQRCodePage : UGuiFormPage<ShowQRCodePage, ShowQRCodePageModel>
    {
        [SerializeField] private RawImage m_CodeImg;
        [SerializeField] private RawImage m_ShowImg;
        [SerializeField] private RectTransform m_Line;
        [SerializeField] private RectTransform m_Test;
        /// <summary>
        /// True only between OnOpen and OnClose. OnUpdate reads results only while it is set.
        /// </summary>
        bool m_start;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            m_start = true;
            // Clearing first stops a result left over from an earlier scan from closing the page
            // at once.
            GameEntry.SweepQrCodeComponent.m_Result = string.Empty;
            GameEntry.SweepQrCodeComponent.m_cameraTexture = m_CodeImg;
            GameEntry.SweepQrCodeComponent.m_ShowCameraTexture = m_ShowImg;
            m_Line.localPosition = new Vector3(m_Line.localPosition.x, 108);
            // Scanning and the line animation start only when both images are set. Otherwise the
            // page stays open with no scan.
            if (GameEntry.SweepQrCodeComponent.m_cameraTexture != null && GameEntry.SweepQrCodeComponent.m_ShowCameraTexture != null)
            {
                GameEntry.SweepQrCodeComponent.SweepQRCode();
                // The line starts at y 108 and moves 236 down to -128 over 2 seconds. SetLoops(-1)
                // repeats this forever, restarting from 108 each time.
                m_Line.DOLocalMoveY(m_Line.localPosition.y - 236, 2).SetLoops(-1).SetEase(Ease.InSine);
            }
        }
        public void ChangeRotation()
        {
            // Turns it a further 30 degrees about z.
            m_Test.rotation = Quaternion.Euler(0, 0, m_Test.rotation.eulerAngles.z + 30);
        }
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            m_start = false;
            GameEntry.SweepQrCodeComponent.m_Result = string.Empty;
            m_Line.DOKill(false);
            GameEntry.SweepQrCodeComponent.StopQRCode();
        }
        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            try
            {
                if (m_start && !string.IsNullOrEmpty(GameEntry.SweepQrCodeComponent.m_Result))
                {
                    Model.Name = GameEntry.SweepQrCodeComponent.m_Result;
                    // The event is filled from Model.Name before the result and the name are
                    // cleared.
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<SweepQrCodeEvent>().Fill(Model.Name));
                    // Clearing the result keeps the next frame from firing the event again.
                    GameEntry.SweepQrCodeComponent.m_Result = string.Empty;
                    Model.Name = string.Empty;
                    Handheld.Vibrate();
                    Model.OnTapClose();
                }

            }
            catch (Exception exception)
            {
                // Any exception while handling a result is logged, and the page closes.
                Debug.LogException(exception);
                Close();
            }
        }
    }
}
