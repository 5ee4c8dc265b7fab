/*
 * Builds, in code, a list cell template that shows an item's group name in a padded header with a
 * one-unit separator line below it. The constructor loads the page's XAML. The cell's label binds
 * to the item's data, and its colours come from theme resource keys rather than fixed values.
 */
using System.Diagnostics.CodeAnalysis;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Crashes;
using ObveRia.Controls;
using ObveRia.Extensions;
using ObveRia.Helpers;
using ObveRia.Services;
using ObveRia.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using SkiaSharp;
using System.Net.Mail;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        public DailyTaskSetUpPage ()
		{
			// Loads the XAML-defined part of the page; named XAML elements stay null until this
			// runs.
			InitializeComponent ();
        }

        /// <summary>
        /// Each call builds a new view tree, so cells never share layout instances.
        /// </summary>
        private static ListViewTemplateCell CreateGroupNameCell()
        {
            var cellLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // A dynamic resource stays linked to the key, so replacing "SecondaryBackgroundColor"
            // in the resources recolours existing cells.
            cellLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var headerLayout = new StackLayout
            {
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var labelLayout = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };

            var groupNameLabel = new Label();
            // The path resolves against the cell's BindingContext; an item without GroupName
            // leaves the label blank.
            groupNameLabel.SetBinding(Label.TextProperty, "GroupName");
            groupNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            labelLayout.Children.Add(groupNameLabel);
            headerLayout.Children.Add(labelLayout);
            cellLayout.Children.Add(headerLayout);

            // The 10-unit top margin spaces the line from the header, and HeightRequest 1 makes it
            // a hairline.
            var separator = new BoxView
            {
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 1
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            cellLayout.Children.Add(separator);

            return new ListViewTemplateCell
            {
                View = cellLayout
            };
        }
	}
}
