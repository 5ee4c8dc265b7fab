/*
 * Backs a resource dictionary whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ObveRia.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            // Populates this dictionary from its XAML.
            InitializeComponent();
        }
    }
}    
