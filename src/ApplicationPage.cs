/*
 * Declares an application page and its model, adding no behaviour.
 */
namespace StarForce
{
    public class ApplicationPageModel : UGuiFormModel<ApplicationPage, ApplicationPageModel>
    {
    }
    public class ApplicationPage : UGuiFormPage<ApplicationPage, ApplicationPageModel>
    {
    }
}
