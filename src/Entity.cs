/*
 * Entity logic that, when shown with EntityData, sets its transform to the data's local position,
 * rotation and scale; any other user data leaves the transform as it was.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// The app's entity logic base.
    /// </summary>
    public abstract class Entity : EntityLogic
    {
        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            EntityData data = userData as EntityData;
            if (data != null)
            {
                CachedTransform.localPosition = data.Position;
                CachedTransform.localRotation = data.Rotation;
                CachedTransform.localScale = data.Scale;
            }
        }
    }
}
