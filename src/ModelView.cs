using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// Holds a view's context; every binding under it binds to that context's properties.
    /// </summary>
    public class ModelView : MonoBehaviour
    {
        public Context Context { get; private set; }

        public void SetContext(Context context)
        {
            Context = context;
            foreach (IBaseBinding binding in GetComponentsInChildren<IBaseBinding>(true))
            {
                binding.OnContextChange();
            }
        }
    }
}
