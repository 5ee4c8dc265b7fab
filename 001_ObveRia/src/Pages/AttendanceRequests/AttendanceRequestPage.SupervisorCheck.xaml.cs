/*
 * Toggles the attendance request page between a request for oneself and a request for a chosen
 * employee when the supervisor checkbox changes. Checking it shows the employee picker, locks the
 * shift name and clears the chosen shift. Unchecking it clears the employee selection and restores
 * the view model's current shift. It also builds the template that draws each selected employee as
 * a token with a tappable remove icon.
 */
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.AttendanceRequests
{
    public partial class AttendanceRequestPage : ContentPage
	{
        /// <summary>
        /// Showing the employee picker when the supervisor option is checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void supervisorCheck_CheckChanged(object sender, EventArgs e)
        {
            try{
                // Checking drops any chosen shift, so the label falls back to the localized prompt
                // until a shift is picked again.
                if (supervisorCheck.IsChecked == true)
                {

                    stkEmployee.IsVisible = true;
                    EmployeeListView.Focus();
                    shiftName.IsEnabled = false;
                    objSelectedShift = null;
                    lblSelectedShift.Text = resmgr.GetString("Please select the shift", ci);
                }
                else
                {

                    // Unchecking clears the employee: the tokens, the typed text and the view
                    // model's employeeID, which is then null. The shift controls and label go back
                    // to the view model's current shift name.
                    attendanceRequestPage.IsEnabled = true;
                    stkEmployee.IsVisible = false;
                    EmployeeListView.Tokens.Clear();
                    EmployeeListView.Text = string.Empty;
                    AttendanceReqViewModel.employeeID = null;
                    Select_Shift.IsEnabled = true;
                    shiftName.IsEnabled = true;
                    lblSelectedShift.Text = AttendanceReqViewModel.CurrentShiftName;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// building the token of a selected employee with its remove icon
        /// </summary>
        /// <returns></returns>
        private DataTemplate CreateEmployeeTokenTemplate()
        {
            // The factory lambda runs once per token, so each token gets its own label, image and
            // tap recognizer.
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Resolved against each token's binding context, so the item shown needs an
                // EmployeeName property.
                nameLabel.SetBinding(Label.TextProperty, "EmployeeName");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

                var removeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // Tapping the icon on a token raises RemoveTokenTapGestureRecognizer_Tapped for
                // that token.
                removeTap.Tapped += RemoveTokenTapGestureRecognizer_Tapped;

                var removeImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    Source = "icondelete.png"
                };
                removeImage.GestureRecognizers.Add(removeTap);

                // A 20 by 20 frame with corner radius 10 gives a round tap area, and EndAndExpand
                // pushes it to the right of the name.
                var removeFrame = new Frame
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 10,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    Content = removeImage
                };

                var tokenLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                tokenLayout.Children.Add(nameLabel);
                tokenLayout.Children.Add(removeFrame);

                var tokenFrame = new Frame
                {
                    Margin = new Thickness(1, 0, 0, 1.5),
                    Padding = new Thickness(8)
                };
                // Dynamic resources let a theme change recolor tokens that are already shown.
                tokenFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
                tokenFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
                tokenFrame.CornerRadius = 20;
                tokenFrame.Content = tokenLayout;
                return tokenFrame;
            });
        }

    }
}
