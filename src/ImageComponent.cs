/*
 * Lets the user pick a picture by camera or photo album through native calls, offering the choice
 * in a framework dialog. GetImage and GetBusiness pass the caller's callback straight to
 * NativeCall, and GetBusiness swaps the album option for the QR code page. Between Start and
 * OnDestroy, SetIosImage listens for SetIosImageEvent and hands its texture to m_Action.
 * LittleMaData is a plain struct of nine string properties.
 */
using System;
using UnityEngine;
using UnityGameFramework.Runtime;
using GameFramework;
using GameFramework.Event;

namespace StarForce
{
    public class ImageComponent : GameFrameworkComponent
    {
        [SerializeField]
        private Texture2D Texture2D;// iOS中获取相册图片

        private Action<Texture2D> m_Action;

        private void Start()
        {
            GameEntry.Event.Subscribe(SetIosImageEvent.EventId, SetIosImage);
        }

        private void OnDestroy()
        {
            GameEntry.Event.Unsubscribe(SetIosImageEvent.EventId, SetIosImage);
        }

        /// <summary>
        /// Calls m_Action at most once. The callback is cleared after a call or when the event
        /// carries no texture, and a texture that arrives with no callback is dropped.
        /// </summary>
        private void SetIosImage(object sender, GameEventArgs e)
        {
            SetIosImageEvent ne = (SetIosImageEvent)e;
            if (ne.Result != null)
            {
                if (m_Action == null)
                {
                    return;
                }
                m_Action(ne.Result);
            }
            m_Action = null;
        }

        public void GetImage(Action<Texture2D> action)
        {
            // The callback is not stored in m_Action; each dialog button forwards it to
            // NativeCall, so NativeCall alone decides when and how it runs. The DialogParams comes
            // from the reference pool.
            GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("图片", "请选择拍照还是从相册中选取", "拍照", () => { NativeCall.OpenCamera(action); }, "从相机中选取", () => { NativeCall.OpenPhoto(action); }));
        }

        public void GetBusiness(Action<Texture2D> action)
        {
            // Only the camera button receives action. The scan button opens the QR code page
            // without it, so a scan result does not reach this callback.
            GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("营业执照信息识别", "1.拍照上传营业执照识别\t2.扫营业执照上二维码识别", "拍照", () => { NativeCall.OpenCamera(action); }, "扫码", () => { GameEntry.UI.OpenQRCode(); }));
        }
    }

    /// <summary>
    /// Being a struct, it is copied on assignment and when passed by value, so setting a property
    /// on a copy leaves the original unchanged. A default instance holds nine null strings.
    /// </summary>
    public struct LittleMaData
    {
        private string m_name;
        private string m_merchantname;
        private string m_merchantno;
        private string m_bankcont;
        private string m_address;
        private string m_phone;
        private string m_bankname2;
        private string m_bankcont2;
        private string m_name2;
        #region Properties
        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }
        public string Phone
        {
            get { return m_phone; }
            set { m_phone = value; }
        }
        public string Bankname2
        {
            get { return m_bankname2; }
            set { m_bankname2 = value; }
        }
        public string Bankcont2
        {
            get { return m_bankcont2; }
            set { m_bankcont2 = value; }
        }
        public string Name2
        {
            get { return m_name2; }
            set { m_name2 = value; }
        }
        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
            }
        }

        public string Merchantname
        {
            get
            {
                return m_merchantname;
            }

            set
            {
                m_merchantname = value;
            }
        }

        public string Merchantno
        {
            get
            {
                return m_merchantno;
            }

            set
            {
                m_merchantno = value;
            }
        }

        public string Bankcont
        {
            get
            {
                return m_bankcont;
            }

            set
            {
                m_bankcont = value;
            }
        }
        #endregion
    }
}
