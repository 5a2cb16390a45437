/*
 * Pairs an empty model with an empty page, so the form has no logic of its own beyond the shared
 * bases.
 */
namespace StarForce
{
    public class TransferGuidelinesPageModel : UGuiFormModel<TransferGuidelinesPage, TransferGuidelinesPageModel>
    {

    }
    public class TransferGuidelinesPage : UGuiFormPage<TransferGuidelinesPage, TransferGuidelinesPageModel>
    {
       
    }
}
