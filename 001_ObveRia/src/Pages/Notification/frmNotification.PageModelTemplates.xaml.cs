/*
 * Builds the notification list's row and swipe templates in code and handles the deletion of
 * selected notifications and the back button. The templates and the delete handler share Model.
 * The templates read its list count when each row is built, and the delete handler removes items
 * from that list. Deletion first makes sure the model has a last-check time and updates it, then
 * removes the selected items, hides the selection controls and shows a confirmation with the page
 * disabled. After the alert it calls the model's AutoNavigationPopPage.
 */
using FFImageLoading.Forms;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.ViewModels;
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Notification
{
    public partial class frmNotification : ContentPage
    {
        /// <summary>
        /// Created with the page; its ListOfNotificationModels is both read by the row template and
        /// changed by BtnSelectionDelete.
        /// </summary>
        NotificationPageModel Model = new NotificationPageModel();

        /// <summary>
        /// The list's row and swipe templates: a row with an icon and, while the model holds
        /// notifications, a description label; a swipe panel with a delete button.
        /// </summary>
        private void SetListTemplates()
        {
            // The factory runs for each row the list creates, so every row gets its own set of
            // views.
            var cellTemplate = new DataTemplate(() =>
            {
                var grid = new AbsoluteLayout
                {
                    Padding = new Thickness(0, 25, 0, 0),
                };

                var mainLayout = new AbsoluteLayout();
                mainLayout.Children.Add(grid);
                // With AbsoluteLayoutFlags.All, the bounds (0, 0, 1, 1) are proportions: position
                // 0,0 and 100% of the parent's width and height.
                AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

                // A white horizontal strip holding the info column and the date row, with 17 units
                // of right padding.
                var notifiyContent = new StackLayout
                {
                    Padding = new Thickness(0, 0, 17, 0),
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand

                };

                // The info column keeps at least 80 units of height, with the icon above any
                // description.
                var NotifyInfoView = new StackLayout
                {
                    Padding = new Thickness(20, 0, 20, 10),
                    MinimumHeightRequest = 80.0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Add listitems category icon
                var image = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    DownsampleHeight = 40,
                    DownsampleWidth = 40,
                    Source = ImageSource.FromFile(""),
                    Aspect = Aspect.AspectFit
                };
                NotifyInfoView.Children.Add(image);

                // Add listitems title in label

                if (Model.ListOfNotificationModels.Count > 0)
                {
                    Xamarin.Forms.Label NotificationDescription = new Xamarin.Forms.Label
                    {
                        FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("15")),
                        FontFamily = (string)new OnPlatform<string>
                        {
                            // Both platforms get the same Lato font.
                            Platforms =
                        {
                            new On { Platform = new List<string> { Device.iOS }, Value = JaltaBex_FontFamily.LatoRegularRegular },
                            new On { Platform = new List<string> { Device.Android }, Value = JaltaBex_FontFamily.LatoRegularRegular },
                        },
                        },
                    };
                    // A dynamic resource, so the text color follows a change of theme.
                    NotificationDescription.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "PrimaryTextColor");
                    NotifyInfoView.Children.Add(NotificationDescription);
                }
                notifiyContent.Children.Add(NotifyInfoView);
                // An empty horizontal row placed after the info column inside the white strip.
                var DateTimeView = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                notifiyContent.Children.Add(DateTimeView);
                grid.Children.Add(notifiyContent);

                // Add listitems Bottom Padding
                var itemBottomPadding = new AbsoluteLayout
                {
                    Padding = 0,
                    HeightRequest = 15
                };
                // The 15-unit spacer after the content separates rows inside the 25-unit top
                // padding of the outer layout.
                grid.Children.Add(itemBottomPadding);
                return mainLayout;
            });
            ListViewNotification.ItemTemplate = cellTemplate;

            var SwipeTemplate = new DataTemplate(() =>
            {
                // The panel starts hidden, 44 units high, with 10 units of bottom padding on both
                // iOS and Android.
                var grid = new StackLayout
                {
                    Padding = (Thickness)new OnPlatform<Thickness>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(0, 0, 0, 10) },
                            new On { Platform = new List<string> { Device.Android }, Value = new Thickness(0, 0, 0, 10) },
                        },
                    },
                    HeightRequest = 44,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsVisible = false,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };


                // A corner radius of 22 is half the 44-unit height, so the button's ends are fully
                // rounded.
                var deleteLabel = new Button
                {
                    BorderWidth = 2,
                    CornerRadius = 22,
                    FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("13")),
                    HeightRequest = 44,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    IsVisible = true,
                    Text = AppResource.Delete,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                // Transparent fill with a red border, all taken from theme resources.
                deleteLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                deleteLabel.SetDynamicResource(Button.BorderColorProperty, "RadButtonBorderRedColor");
                deleteLabel.SetDynamicResource(Button.TextColorProperty, "PrimaryTextColor");
                grid.Children.Add(deleteLabel);

                return grid;
            });
            ListViewNotification.ItemSwipeContentTemplate = SwipeTemplate;
        }

        #region :::::: Delete Selected Items :::::
        private async void BtnSelectionDelete(object sender, EventArgs e)
        {
            // A missing last-check time, or either all-zero form, is replaced by the current time
            // formatted with the "hi-IN" culture before the model updates it.
            if (string.IsNullOrEmpty(Model.userInfo.strLastChatCheck) || Model.userInfo.strLastChatCheck == "0000-00-00 00:00:00" || Model.userInfo.strLastChatCheck == "0000/00/00 00:00:00")
            {
                var culture = new System.Globalization.CultureInfo("hi-IN");
                Model.userInfo.strLastChatCheck = DateTime.Now.ToString(culture);
            }
            Model.UpdateLastNotificationCheck();

            // The selected items are copied first, so the removal loop doesn't enumerate
            // SelectedItems while the model's list changes.
            List<Models.NotificationListModel> lstSelectedItems = new List<Models.NotificationListModel>();

            foreach (object item in ListViewNotification.SelectedItems)
            {
                // The as cast gives null for an item that is not a NotificationListModel.
                lstSelectedItems.Add((item as Models.NotificationListModel));
            }

            foreach (var item in lstSelectedItems)
            {
                Model.ListOfNotificationModels.Remove(item);
            }

            string messagelable = AppResource.Success;
            string message = AppResource.NotificationDeleted;
            string buttonlabel = AppResource.Ok;
            AppVariable.MessageNotification = AppResource.NotificationCleared;
            StkDeleteButton.IsVisible = false;
            StkNotificationSelection.IsVisible = false;
            AppVariable.ClickCount = false;
            // A height of -1 returns the frame to its measured size once the selection controls
            // are hidden.
            MainFrame.HeightRequest = -1;
            // The whole page is disabled only while the alert is awaited, and re-enabled before
            // the model navigates.
            IsEnableWholePage.IsEnabled = false;
            await this.DisplayAlert(messagelable, message, buttonlabel);
            IsEnableWholePage.IsEnabled = true;
            await Model.AutoNavigationPopPage(1);

        }
        #endregion

        #region :::: On Back Button Pressed ::::

        protected override bool OnBackButtonPressed()
        {
            // The model runs its own back handling first; the base result is returned, so the
            // default back behaviour is kept.
            Model.backButtonPressed();
            return base.OnBackButtonPressed();
        }

        #endregion
    }
}
