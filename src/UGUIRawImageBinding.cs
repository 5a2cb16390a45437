/*
 * Treats the bound string as an asset path and loads a Texture2D through the resource manager into
 * the attached RawImage. Loading is asynchronous: ApplyNewValue only starts the request, and
 * OnLoadAssetSuccess assigns the texture once it arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework.Resource;

namespace StarForce
{
    [RequireComponent(typeof(RawImage))]
    [DisallowMultipleComponent]
    public class UGUIRawImageBinding : TextLoadAssetBinding
    {
        public RawImage RawImage
        {
            get
            {
                return m_RawImage;
            }
            set
            {
                m_RawImage = value;
            }
        }
        [SerializeField]
        [InspectorReadOnly]
        RawImage m_RawImage;

        protected override void ApplyNewValue(string newValue)
        {
            // A null or empty path starts no load and leaves the current texture as it is.
            if (!string.IsNullOrEmpty(newValue))
                GameEntry.Resource.LoadAsset(newValue, typeof(Texture2D), LoadAssetCallbacks);
        }

        protected override void OnLoadAssetSuccess(string assetname, object asset, float duration, object userdata)
        {
            // An asset that is not a Texture2D is ignored, and so is any result while m_RawImage
            // is unset.
            Texture2D tex = asset as Texture2D;
            if (tex != null && m_RawImage != null)
            {
                m_RawImage.texture = tex;
            }
        }

        protected override void OnEditorValue()
        {
            if (m_RawImage == null)
            {
                m_RawImage = GetComponent<RawImage>();
            }
        }
    }
}
