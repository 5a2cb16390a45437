// Stand-in for the UGF resource component (UnityGameFramework.Runtime.ResourceComponent, GameFramework.Resource callbacks), written from the app's calls.
using System;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.Resource
{
    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);

    public delegate void LoadAssetFailureCallback(string assetName, string errorMessage, object userData);

    public sealed class LoadAssetCallbacks
    {
        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback, LoadAssetFailureCallback loadAssetFailureCallback = null)
        {
            LoadAssetSuccessCallback = loadAssetSuccessCallback ?? throw new GameFrameworkException("Load asset success callback is invalid.");
            LoadAssetFailureCallback = loadAssetFailureCallback;
        }

        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; }
        public LoadAssetFailureCallback LoadAssetFailureCallback { get; }
    }
}

namespace UnityGameFramework.Runtime
{
    // There is no art: a texture asset is a blank Texture2D; other asset types fail. Callbacks run on the next frame.
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            if (loadAssetCallbacks == null)
            {
                throw new GameFramework.GameFrameworkException("Load asset callbacks is invalid.");
            }

            // A null or empty asset name is not rejected and still yields the blank texture,
            // whereas UGF throws for an invalid asset name.
            PlayerLoop.Post(() =>
            {
                if (assetType == null || assetType.IsAssignableFrom(typeof(Texture2D)))
                {
                    loadAssetCallbacks.LoadAssetSuccessCallback(assetName, new Texture2D(2, 2), 0f, userData);
                    return;
                }

                string error = "Asset '" + assetName + "' of type " + assetType.Name + " does not exist.";
                if (loadAssetCallbacks.LoadAssetFailureCallback != null)
                {
                    loadAssetCallbacks.LoadAssetFailureCallback(assetName, error, userData);
                }
                else
                {
                    Debug.LogWarning(error);
                }
            });
        }
    }
}
