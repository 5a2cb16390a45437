// Stand-in for Coffee.UIExtensions.ParameterTexture (the UIEffect library): the app only names the type.
namespace Coffee.UIExtensions
{
    public class ParameterTexture { }
}
