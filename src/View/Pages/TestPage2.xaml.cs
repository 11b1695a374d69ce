/*
 * Code-behind for a Xamarin.Forms page whose content is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    public partial class TestPage2 : ContentPage
    {
        public TestPage2()
        {
            // Builds the XAML content, and named elements exist only after this call.
            InitializeComponent();
        }
    }
}
