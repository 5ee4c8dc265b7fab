/*
 * Builds the dashboard tiles in code and decides what happens when one is tapped. The template
 * wraps a two-row Grid in a Frame: an icon and a count sit side by side on top, and a name sits
 * below, all bound to the tile's item. Label styles are looked up by key, first in the page's
 * resources and then in the application's. A tap on the grid reads the item as a DashboardItem,
 * pushes a page chosen by its ShowName, and then may also run the item's
 * SelectDashboardItemCommand.
 */
using ObveRia.Pages.Broadcasts;
using ObveRia.Pages.ChatPage;
using ObveRia.Pages.DistributionCheckDetails;
using ObveRia.Pages.DistributionCheckDetails.DistributionReport;
using ObveRia.Pages.Invoices;
using ObveRia.Pages.SyncServerData;
using ObveRia.Pages.VisitCheckInOut;
using ObveRia.Pages.VisitCheckInOut.GoldenPointTracking;
using ObveRia.Pages.VisitCheckInOut.VisitClosing;
using ObveRia.Resources.Fonts;
using ObveRia.Services.DistributionChecks.Interface;
using ObveRia.ViewModels.DashboardViewModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages\\Dashboard\\DashboardPage.xaml")]
    public partial class DashboardPage : ContentPage
    {
        public DashboardPage()
        {
            // Loads the markup from the XAML file named in the attribute, so any Resources it
            // declares are in place before GetStyle searches them.
            InitializeComponent();
        }

        // Tile shown for each dashboard item: icon and count on top, name below.
        DataTemplate DashboardItemTemplate => new DataTemplate(() =>
        {
            // The factory runs once for each item the template renders, and every read of this
            // property builds a new DataTemplate.
            var frame = new Frame { HasShadow = false };
            // Dynamic resources re-apply when the keyed entry is replaced, so the tile follows
            // theme colour changes without being rebuilt.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var grid = new Grid { Padding = new Thickness(10) };
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            // Both rows size to their content, so the tile's height is the header height plus the
            // name height plus the padding.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var tapGesture = new TapGestureRecognizer();
            // Binding to "." makes the parameter the item itself, but the handler reads the grid's
            // BindingContext instead. That context is the same item, inherited from the frame.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // The recognizer is attached to the grid, so the handler's sender is that Grid.
            tapGesture.Tapped += TapGestureRecognizer_Tapped;
            grid.GestureRecognizers.Add(tapGesture);

            var headerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(headerLayout, 0);

            var icon = new Image
            {
                HeightRequest = 32d,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 32d
            };
            // Binding paths are case-sensitive, so the item needs a property spelled exactly
            // "image".
            icon.SetBinding(Image.SourceProperty, "image");
            headerLayout.Children.Add(icon);

            // The style is fetched once, when the tile is built, so later changes to the resource
            // entry are not picked up.
            var countLabel = new Label { Style = GetStyle("LabelCount") };
            countLabel.SetBinding(Label.TextProperty, "ShowCount");
            headerLayout.Children.Add(countLabel);

            grid.Children.Add(headerLayout);

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = GetStyle("LabelText"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "ShowName");
            grid.Children.Add(nameLabel);

            frame.Content = grid;
            return frame;
        });

        /// <summary>
        /// Returns the page's entry for the key if there is one, otherwise the application's entry,
        /// otherwise null. A null style leaves the label with default styling.
        /// </summary>
        Style GetStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as Style;
            return null;
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            var stackLayout = (sender as Grid);
            if (stackLayout.BindingContext != null)
            {
                // A context of any other type gives null here.
                var bindingContext = (stackLayout.BindingContext as DashboardItem);

                // Matching is an exact, case-sensitive string comparison, so a tile's ShowName
                // must equal a label character for character, such as "Visit Valudation" as
                // written.
                switch (bindingContext.ShowName)
                {
                    case "Visit Valudation":
                        // PushAsync is not awaited, so the handler returns while the animated push
                        // is still running.
                        Application.Current.MainPage.Navigation.PushAsync(new VisitValidationPage(), true);
                        break;
                    case "Visit Closing":
                        Application.Current.MainPage.Navigation.PushAsync(new VisitClosingPage(), true).ConfigureAwait(false);
                        break;
                    case "Distribution":
                        Application.Current.MainPage.Navigation.PushAsync(new DistributionPage(), true).ConfigureAwait(false);
                        break;
                    case "Activities Report":
                        Application.Current.MainPage.Navigation.PushAsync(new ActivitiesReportPage(), true).ConfigureAwait(false);
                        break;
                    case "Collections":
                        Application.Current.MainPage.Navigation.PushAsync(new CollectionsPage(), true).ConfigureAwait(false);
                        break;
                    case "Mobile Money":
                        Application.Current.MainPage.Navigation.PushAsync(new MobileMoneyPage(), true).ConfigureAwait(false);
                        break;
                    case "Geoping":
                        Application.Current.MainPage.Navigation.PushAsync(new GeopingPage(), true).ConfigureAwait(false);
                        break;
                    case "GP Tracking":
                        Application.Current.MainPage.Navigation.PushAsync(new GPTrackingPage(), true).ConfigureAwait(false);
                        break;
                    case "Distribution Check":
                        Application.Current.MainPage.Navigation.PushAsync(new DistributionCheckDetailsPage(), true).ConfigureAwait(false);
                        break;
                    case "Correction":
                        Application.Current.MainPage.Navigation.PushAsync(new CorrectionPage(), true).ConfigureAwait(false);
                        break;
                    case "Tax Declaration":
                        Application.Current.MainPage.Navigation.PushAsync(new TaxDeclarationPage(), true).ConfigureAwait(false);
                        break;
                    case "Invoices":
                        Application.Current.MainPage.Navigation.PushAsync(new InvoicesPage(), true).ConfigureAwait(false);
                        break;
                    case "Structural Reports":
                        Application.Current.MainPage.Navigation.PushAsync(new StructuralReportsPage(), true).ConfigureAwait(false);
                        break;
                    case "Distribution Report":
                        Application.Current.MainPage.Navigation.PushAsync(new DistributionReportsPage(), true).ConfigureAwait(false);
                        break;
                    case "Functional Report":
                        Application.Current.MainPage.Navigation.PushAsync(new FunctionalReportsPage(), true).ConfigureAwait(false);
                        break;
                    case "Messages":
                        Application.Current.MainPage.Navigation.PushAsync(new ChatPageView(), true).ConfigureAwait(false);
                        break;
                    case "Broadcasts":
                        Application.Current.MainPage.Navigation.PushAsync(new BroadcastsPage(), true).ConfigureAwait(false);
                        break;
                    // An unmatched name pushes no page, but the ShowNavigation check below still
                    // runs.
                    default:

                        break;
                }
            }

            // This block runs regardless of the switch. A tile whose name matched and whose
            // ShowNavigation is true both pushes a page and executes its command.
            if (stackLayout.BindingContext != null)
            {
                var bindingContext = (stackLayout.BindingContext as DashboardItem);

                // The item passes itself as the command's parameter.
                if (bindingContext.ShowNavigation)
                    bindingContext.SelectDashboardItemCommand.Execute(bindingContext);
            }

        }
    }
}
