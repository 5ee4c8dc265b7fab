/*
 * Builds the row template for the pending-items view. Each row shows a small round marker next to
 * the weekday name of the item's CalculatedDate, with the full date in bold below it.
 * LoadDataTemplate assembles these views, and each label gets its font from
 * RobotoCondensedRegular. The constructor only loads the page's declared content.
 */
using ObveRia.Helpers;
using ObveRia.Services;
using ObveRia.ViewModels;
using System.Collections.Generic;
using Plugin.Multilingual;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmPending : ContentPage
    {
        public frmPending()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a new per-platform font value on each call, so every label gets its own
        /// instance. The Android and UWP entries use the "file#family" form, which names both the
        /// font file and the family inside it.
        /// </summary>
        static OnPlatform<string> RobotoCondensedRegular()
        {
            var font = new OnPlatform<string>();
            font.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" });
            font.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" });
            font.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" });
            return font;
        }

        DataTemplate LoadDataTemplate()
        {
            // The factory runs each time a cell is created. Each row therefore gets its own view
            // tree, and its bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                StackLayout parentlayout = new StackLayout();
                parentlayout.Margin = new Thickness(10, 10, 10, 20);
                parentlayout.HeightRequest = 80;
                parentlayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                parentlayout.Orientation = StackOrientation.Horizontal;

                StackLayout childlayout = new StackLayout();
                childlayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                childlayout.Orientation = StackOrientation.Vertical;
                childlayout.VerticalOptions = LayoutOptions.Center;

                StackLayout BoxviewLayout = new StackLayout();
                BoxviewLayout.HorizontalOptions = LayoutOptions.Start;
                BoxviewLayout.Orientation = StackOrientation.Horizontal;
                BoxviewLayout.VerticalOptions = LayoutOptions.Center;

                var Boxview = new BoxView();
                // A dynamic resource, unlike a fixed colour, follows any later change to the
                // resource dictionary.
                Boxview.SetDynamicResource(BoxView.BackgroundColorProperty, "BoxViewBackgroundLightYellowColor");
                // A radius of 8 on a 16×16 box (half its side) renders the marker as a circle.
                Boxview.CornerRadius = new CornerRadius(8);
                Boxview.HeightRequest = 16;
                Boxview.HorizontalOptions = LayoutOptions.Start;
                Boxview.VerticalOptions = LayoutOptions.CenterAndExpand;
                Boxview.WidthRequest = 16;


                BoxviewLayout.Children.Add(Boxview);

                var lblDay = new Label { StyleId = "lblDayofWeek", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
                // "{0:dddd}" gives the full weekday name in the current culture, for example
                // "Monday".
                lblDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
                lblDay.SetDynamicResource(Label.TextColorProperty, "LabelTextYellowColor");
                lblDay.VerticalOptions = LayoutOptions.CenterAndExpand;
                lblDay.FontFamily = RobotoCondensedRegular();


                BoxviewLayout.Children.Add(lblDay);
                childlayout.Children.Add(BoxviewLayout);


                var lblPendingDay = new Label { StyleId = "lblPendingDay", FontSize = 17, FontAttributes = FontAttributes.Bold };
                lblPendingDay.HorizontalOptions = LayoutOptions.Start;
                // "d-MMM-yyyy" gives the day without a leading zero, the abbreviated month name
                // and a four-digit year. The 110 width keeps the date column the same across rows.
                lblPendingDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:d-MMM-yyyy}"));
                lblPendingDay.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                lblPendingDay.WidthRequest = 110;
                lblPendingDay.FontFamily = RobotoCondensedRegular();

                childlayout.Children.Add(lblPendingDay);

                parentlayout.Children.Add(childlayout);


                // The layout is wrapped in a ViewCell because a cell-based list needs a Cell, not
                // a bare View.
                return new ViewCell { View = parentlayout };
            });
        }
    }
}
