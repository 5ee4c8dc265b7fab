namespace ObveRia.Pages.FilterforPages
{
    using Xamarin.Forms.Xaml;

    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Pages\\FilterforPages\\FilterforpagesAndroid.xaml.cs")]
    public partial class FilterforpagesAndroid : global::Rg.Plugins.Popup.Pages.PopupPage
    {
    }
}
