/*
 * Agree closes the form through OnTapClose.
 */
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class FristShowPageModel : UGuiFormModel<FristShowPage, FristShowPageModel>
    {
        public void Agree()
        {
            OnTapClose();
        }
    }
}
