/*
 * Sets up the Approve, GPS Approve and Reject buttons of the overtime approval detail page and
 * places them in the page's button container. GenerateApproveRejectButton styles the three
 * buttons, wires their click handlers and creates the grid that AddApproveRejectButton later
 * fills, so it must run first. AddApproveRejectButton picks the layout from the current request's
 * showButtonGPS flag.
 */
using Acr.UserDialogs;
using System;
using System.Resources;
using Xamarin.Forms;

namespace ObveRia.Pages.OvertimeApprove
{
public partial class frmOvertimeApproveDetail : ContentPage
{
	private void GenerateApproveRejectButton()
    {
        BtnApprove.WidthRequest = ScreenWidth / 3;
        BtnGPSApprove.WidthRequest = ScreenWidth / 3;
        BtnReject.WidthRequest = ScreenWidth / 3;
        // Three equal star columns give each button a third of the grid width; this grid is only
        // used when the GPS button is shown.
        grid = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                }

        };
    BtnApprove.BackgroundColor = Color.FromHex("#35E4AE");
    BtnApprove.BorderColor = Color.FromHex("#35E4AE");
    // Approve and Reject share this handler and differ only by CommandParameter, "1" here and "2"
    // for Reject; each call of this method adds one more subscription.
    BtnApprove.Clicked += BtnSave_OnClicked;
    BtnApprove.CommandParameter = ("1");
    BtnApprove.CornerRadius = 22;
    BtnApprove.FontSize = 12;
    BtnApprove.HeightRequest = 44;
    BtnApprove.HorizontalOptions = LayoutOptions.StartAndExpand;
    BtnApprove.Text = resmgr.GetString("Approve", ci);
    BtnApprove.TextColor = Color.FromHex("#FFF");
    BtnApprove.VerticalOptions = LayoutOptions.Center;
    BtnApprove.WidthRequest = 163;

        //btn GPS
        BtnGPSApprove.BackgroundColor = Color.FromHex("#35E4AE");
        BtnGPSApprove.BorderColor = Color.FromHex("#35E4AE");
        // GPS Approve has its own handler, although its CommandParameter is also "1".
        BtnGPSApprove.Clicked += onConfirmBtnClick;
        BtnGPSApprove.CommandParameter = ("1");
 
        BtnGPSApprove.CornerRadius = 22;
        BtnGPSApprove.FontSize = 12;
        BtnGPSApprove.HeightRequest = 44;
        BtnGPSApprove.HorizontalOptions = LayoutOptions.StartAndExpand;
        BtnGPSApprove.Text = "GPS Approve";
        BtnGPSApprove.TextColor = Color.FromHex("#FFF");
        BtnGPSApprove.VerticalOptions = LayoutOptions.Center;
        BtnGPSApprove.WidthRequest = 163;
        //end btn gps

        BtnReject.BackgroundColor = Color.FromHex("#F96094");
        BtnReject.BorderColor = Color.FromHex("#F35E90");
        BtnReject.Clicked += BtnSave_OnClicked;
        BtnReject.CommandParameter = ("2");
        BtnReject.CornerRadius = 22;
        BtnReject.FontSize = 12;
        BtnReject.HeightRequest = 44;
        BtnReject.HorizontalOptions = LayoutOptions.StartAndExpand;
        BtnReject.Text = resmgr.GetString("Reject", ci);
        BtnReject.TextColor = Color.FromHex("#FFF");
        BtnReject.VerticalOptions = LayoutOptions.Center;
        BtnReject.WidthRequest = 163;
    }
    private void AddApproveRejectButton()
    {
        try
        {
            // With no current request, no buttons are added at all.
            if (current_processing_request != null)
            {
                // The GPS layout puts the three buttons in grid columns 0, 1 and 2 and adds the
                // grid as one child; otherwise only Approve and Reject go straight into the
                // container, with no grid.
                if (current_processing_request.showButtonGPS == true)
                {
                    grid.Children.Add(BtnApprove, 0, 0);
                    grid.Children.Add(BtnGPSApprove, 1, 0);
                    grid.Children.Add(BtnReject, 2, 0);
                    ApproveorRejectButtons.Children.Add(grid);
                }
                else
                {
                    ApproveorRejectButtons.Children.Add(BtnApprove);
                    ApproveorRejectButtons.Children.Add(BtnReject);
                }
            }
        }
        catch (Exception)
        {

        }
    }
}
}
