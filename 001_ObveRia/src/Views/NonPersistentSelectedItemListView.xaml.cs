/*
 * List view that clears each selection right away, so no row stays selected.
 */
using Xamarin.Forms;

namespace ObveRia.Views
{
    public partial class NonPersistentSelectedItemListView : ListView
    {

        public NonPersistentSelectedItemListView()
        {
            InitializeComponent();

            this.ItemSelected += (sender, e) => {
                // Setting null raises ItemSelected again, and this handler then sets null once
                // more.
                this.SelectedItem = null;
            };
        }
    }
}
