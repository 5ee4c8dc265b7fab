/*
 * A resource dictionary whose entries come from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            // Loads the resources declared in XAML into this dictionary, which otherwise stays
            // empty.
            InitializeComponent();
        }
    }
}
