/*
 * Builds the header cell template for grouped rows of the more menu: a themed background, a 5-unit
 * top spacer, and a gray label bound to each group's GroupMenuName.
 */
using Xamarin.Forms;

namespace ObveRia.Pages.MoreMenu {
	public partial class frmMoreMenu : ContentPage {
		private DataTemplate GroupHeaderTemplate () {
			// The factory runs for each header cell created, so every group gets its own view
			// tree.
			return new DataTemplate (() => {
				var stkHeader = new StackLayout ();
				// Dynamic resources let the colors follow runtime theme changes.
				stkHeader.SetDynamicResource (VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
				stkHeader.Orientation = StackOrientation.Vertical;
				stkHeader.Children.Add (new StackLayout { HeightRequest = 5 });

				var lblGroupMenuName = new Label {
					Margin = new Thickness (17, 6, 0, 6),
					FontSize = 15
				};
				lblGroupMenuName.SetBinding (Label.TextProperty, "GroupMenuName");
				lblGroupMenuName.SetDynamicResource (Label.TextColorProperty, "LabelTextGrayColor");

				var stkContent = new StackLayout {
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				stkContent.Children.Add (lblGroupMenuName);
				stkHeader.Children.Add (stkContent);

				return new ViewCell { View = stkHeader };
			});
		}
	}
}
