// Stand-in for Xamarin.Forms.Xaml (XamlCompilation attribute) and Syncfusion.XForms.Buttons (SfButton): the types of the namespaces
// the pages import; no page uses them yet.
namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Module | System.AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : System.Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }
}

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Xamarin.Forms.Button { }
}
