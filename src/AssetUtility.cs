/*
 * Builds project asset paths from bare names: UI forms and entities are prefabs under
 * Assets/GameMain, and dictionaries sit under the current language's folder.
 */
using UnityGameFramework.Runtime;

namespace StarForce
{
    public static class AssetUtility
    {
        /// <summary>
        /// The DREntity row of the Tips entity (DataTables/Entity.txt).
        /// </summary>
        public const int TipsEntityId = 1;

        public static string GetUIFormAsset(string assetName)
        {
            return string.Format("Assets/GameMain/UI/UIForms/{0}.prefab", assetName);
        }

        public static string GetEntityAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Entities/{0}.prefab", assetName);
        }

        public static string GetDictionaryAsset(string assetName, LoadType loadType)
        {
            // Text dictionaries take .xml and any other load type .bytes; for example Default as
            // text under English gives
            // Assets/GameMain/Localization/English/Dictionaries/Default.xml.
            return string.Format("Assets/GameMain/Localization/{0}/Dictionaries/{1}.{2}", GameEntry.Localization.Language.ToString(), assetName, loadType == LoadType.Text ? "xml" : "bytes");
        }
    }
}
