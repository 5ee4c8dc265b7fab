/*
 * Lists about items and pushes a detail page for the tapped one.
 */
using ObveRia.Pages.Base;
using ObveRia.ViewModels;
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.About {
    public partial class AboutItemListPage : AboutItemListPageXaml {
        public AboutItemListPage() {
            InitializeComponent();

            // Clears the selection at once so no row stays highlighted; the tap handler does the
            // navigation.
            AboutItemList.ItemSelected += (object sender, SelectedItemChangedEventArgs e) => AboutItemList.SelectedItem = null;
        }

        /// <summary>
        /// The tapped item must be an AboutItemViewModel, or the cast gives null and this throws;
        /// the item gets this page's Navigation before it becomes the detail page's context.
        /// </summary>
        async void AboutItemTapped(object sender, ItemTappedEventArgs e) {
            var item = e.Item as AboutItemViewModel;
            item.Navigation = this.Navigation;
            await Navigation.PushAsync(new AboutDetailPage { BindingContext = item });
        }
    }

    public class AboutItemListPageXaml : ModelBoundContentPage<AboutItemListViewModel> { }
}
