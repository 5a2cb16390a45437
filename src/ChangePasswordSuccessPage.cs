/*
 * Password-change success screen whose model offers one action, GetBackToLogin, which closes the
 * form; the page adds nothing to its base.
 */
using GameFramework.Event;
using GameFramework.Resource;
using GameFramework.WebRequest;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ChangePasswordSuccessPageModel:UGuiFormModel<ChangePasswordSuccessPage, ChangePasswordSuccessPageModel>
    {
        public void GetBackToLogin()
        {
            OnTapClose();
        }
    }
    
    public class ChangePasswordSuccessPage:UGuiFormPage<ChangePasswordSuccessPage, ChangePasswordSuccessPageModel>
    {
        
    }
}
