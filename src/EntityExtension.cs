/*
 * Helpers on the framework EntityComponent that look up the game-level logic of a shown entity,
 * hide one, hand out client-side serial ids and show tip entities. Showing goes through a private
 * ShowEntity. It resolves the asset name from the DREntity table by the data's TypeId and passes
 * the data along as user data.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public static class EntityExtension
    {
        private static int s_SerialId = 0;

        public static Entity GetGameEntity(this EntityComponent entityComponent, int entityId)
        {
            UnityGameFramework.Runtime.Entity entity = entityComponent.GetEntity(entityId);
            if (entity == null)
            {
                return null;
            }

            // The cast throws if the entity's logic is not an Entity subclass.
            return (Entity)entity.Logic;
        }

        public static void HideEntity(this EntityComponent entityComponent, Entity entity)
        {
            entityComponent.HideEntity(entity.Entity);
        }

        /// <summary>
        /// Returns without showing anything when data is null or no DREntity row matches the data's
        /// TypeId, so callers get no signal that nothing was shown.
        /// </summary>
        private static void ShowEntity(this EntityComponent entityComponent, System.Type logicType, string entityGroup, int priority, EntityData data)
        {
            if (data == null)
            {
                return;
            }

            DREntity drEntity = GameEntry.DataTable.GetDataTable<DREntity>().GetDataRow(data.TypeId);
            if (drEntity == null)
            {
                return;
            }

            entityComponent.ShowEntity(data.Id, logicType, AssetUtility.GetEntityAsset(drEntity.AssetName), entityGroup, priority, data);
        }

        /// <summary>
        /// The counter is static and shared across all components; pre-decrement yields -1, -2, -3
        /// on successive calls, so these ids are always negative.
        /// </summary>
        public static int GenerateSerialId(this EntityComponent entityComponent)
        {
            return --s_SerialId;
        }

        public static void ShowTips(this EntityComponent entityComponent, TipsData data)
        {
            if (data == null)
            {
                return;
            }

            // Shows a Tips logic in the "Tips" group with priority 50; the entity id and asset
            // both come from data.
            entityComponent.ShowEntity(typeof(Tips), "Tips", 50, data);
        }
    }
}
