/*
 * Entity that shows a short coloured message. On show it reads a TipsData from user data, sets the
 * text and background colour, and drifts up 40 units over 0.8 s. After 1.3 s of real time it
 * drifts up another 60 units over 0.4 s and hides itself when that tween completes. On hide it
 * kills its tweens, resets the timer and returns the TipsMsgData to the ReferencePool, so that
 * message object must not be used after the tip hides.
 */
using DG.Tweening;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class Tips : Entity
    {
        [SerializeField]
        private TipsData m_TipsData = null;

        [SerializeField]
        private Text m_Text = null;

        /// <summary>
        /// Found in OnInit and, unlike the text, not serialized.
        /// </summary>
        private Image m_Image = null;

        /// <summary>
        /// Seconds of real time before the exit tween starts.
        /// </summary>
        private float m_EndTime = 1.3f;
        private float m_ElapsedTime = 0f;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            m_Text = GetComponentInChildren<Text>();
            // GetComponentInChildren also searches this object itself, so the first Text and first
            // Image in the hierarchy are used.
            m_Image = GetComponentInChildren<Image>();
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            m_TipsData = userData as TipsData;
            if (m_TipsData == null)
            {
                // Without a TipsData the tip neither moves nor renders.
                return;
            }

            CachedTransform.DOLocalMoveY(CachedTransform.localPosition.y + 40f, 0.8f).SetEase(Ease.Linear);
            RenderUI();
        }

        private void RenderUI()
        {
            // TipType values other than the three below leave the image colour as it was; all
            // three colours use alpha 200/255, about 0.78.
            m_Text.text = m_TipsData.TipsMsgData.TipMsg;
            switch (m_TipsData.TipsMsgData.TipType)
            {
                case TipType.Success:
                    m_Image.color = new Color(103f / 255f, 194f / 255f, 58f / 255f, 200f / 255f);
                    break;
                case TipType.Failure:
                    m_Image.color = new Color(245f / 255f, 105f / 255f, 108f / 255f, 200f / 255f);
                    break;
                case TipType.Warning:
                    m_Image.color = new Color(230f / 255f, 162f / 255f, 60f / 255f, 200f / 255f);
                    break;
            }
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            // Real time is accumulated, so the schedule ignores Unity's time scale.
            m_ElapsedTime += realElapseSeconds;
 
            // This fires only on the frame the timer crosses m_EndTime. For example, 1.25 plus a
            // 0.1 step gives 1.35, which is at least 1.3 while 1.25 is below it, so the tween
            // starts once. Every later frame fails the second test.
            if (m_ElapsedTime >= m_EndTime && m_ElapsedTime - realElapseSeconds < m_EndTime)
            {
                CachedTransform.DOLocalMoveY(CachedTransform.localPosition.y + 60f, 0.4f).SetEase(Ease.Linear).
                    OnComplete(() => { GameEntry.Entity.HideEntity(this); });        
            }
        }

        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            // Killing the tweens ensures no running tween or its OnComplete callback outlives this
            // hide.
            CachedTransform.DOKill();
            // Resetting the timer lets a reused instance run its schedule from zero.
            m_ElapsedTime = 0;

            ReferencePool.Release(m_TipsData.TipsMsgData);
        }
    }
    /// <summary>
    /// Poolable message data holding the text and a TipType; Clear resets them to an empty string
    /// and Success.
    /// </summary>
    public class TipsMsgData : IReference
    {
        private string m_TipMsg;
 
        private TipType m_TipType;

        public TipType TipType
        {
            set { m_TipType = value; }
            get { return m_TipType; }
        }
        public string TipMsg
        {
            set { m_TipMsg = value; }
            get { return m_TipMsg; }
        }

        public void Clear()
        {
            m_TipMsg = string.Empty;
            m_TipType = TipType.Success;
        }

        public TipsMsgData Fill(string tipMsg, TipType tipType)
        {
            m_TipMsg = tipMsg;
            m_TipType = tipType;
            return this;
        }
    }
}
