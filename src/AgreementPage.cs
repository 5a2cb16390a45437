/*
 * Declares an agreement page and its model, adding no behaviour.
 */
namespace StarForce
{
    public class AgreementPageModel : UGuiFormModel<AgreementPage, AgreementPageModel>
    {
    }
    public class AgreementPage : UGuiFormPage<AgreementPage, AgreementPageModel>
    {
    }
}
