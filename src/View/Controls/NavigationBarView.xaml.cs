/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBarView : ContentView
    {
        public NavigationBarView()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
