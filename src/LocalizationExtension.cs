/*
 * Adds a LoadDictionary overload that turns a dictionary name into its asset path through
 * AssetUtility and loads it with a fixed priority.
 */
using GameFramework;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public static class LocalizationExtension
    {
        /// <summary>
        /// 加载本地化字典。
        /// </summary>
        /// <param name="localizationComponent">本地化组件。</param>
        /// <param name="dictionaryName">字典名称。</param>
        /// <param name="loadType">加载方式。</param>
        /// <param name="userData">用户自定义数据。</param>
        public static void LoadDictionary(this LocalizationComponent localizationComponent, string dictionaryName, LoadType loadType, object userData = null)
        {
            // A null or empty name returns before anything is requested.
            if (string.IsNullOrEmpty(dictionaryName))
            {
                return;
            }

            // Priority is fixed at 100, and userData is passed through unchanged.
            localizationComponent.LoadDictionary(dictionaryName, AssetUtility.GetDictionaryAsset(dictionaryName, loadType), loadType, 100, userData);
        }
    }
}
