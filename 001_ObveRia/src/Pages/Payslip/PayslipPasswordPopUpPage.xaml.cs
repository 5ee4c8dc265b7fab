/*
 * Asks for a password in a popup and sends it to subscribers of the "PayslipPassword" message
 * before closing. OK stays grey and disabled until the entry has text, and Cancel sends an empty
 * string instead.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Reflection;
using System.Resources;
using System.Text;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using Rg.Plugins.Popup.Pages;

namespace ObveRia.Pages.Payslip
{
	public partial class PayslipPasswordPopUpPage : PopupPage
	{
		string payslipPassword = "";

		public PayslipPasswordPopUpPage()
		{
			InitializeComponent();

			// Tapping outside does not close the popup, so it only closes through OK or Cancel,
			// and both send a message.
			CloseWhenBackgroundIsClicked = false;

			labelOK.TextColor = Color.Gray;
			frameOK.IsEnabled = false;
		}

		void OnAppearing(object sender, EventArgs e)
		{
			// ios color for dark mode 
			if (Device.RuntimePlatform == "iOS" && App._APPTHEME == "dark")
			{
				entryPassword.BackgroundColor = Color.White;
				entryPassword.TextColor = Color.Black;
				framePassword.BorderColor = Color.LightGray;
			}
		}

		void EntryText_Changed(object sender, Xamarin.Forms.TextChangedEventArgs e)
		{
			try
			{
				// Null or empty text disables OK, so an empty password can only come from Cancel.
				if (string.IsNullOrEmpty(entryPassword.Text))
				{
					labelOK.TextColor = Color.Gray;
					frameOK.IsEnabled = false;
				}
				else
				{
					labelOK.TextColor = Color.FromHex("#FFBD71");
					frameOK.IsEnabled = true;
				}
			}
			catch (Exception ex)
			{

			}

		}

		async void FrameCancel_Clicked(object sender, EventArgs e)
		{
			try
			{
				
			}
			finally
			{
				// This is in the finally block, so subscribers get the empty string and the popup
				// closes on every Cancel.
				MessagingCenter.Send(this, "PayslipPassword", "");
				await PopupNavigation.Instance.PopAsync(true);
			}
		}

		async void FrameOK_Clicked(object sender, EventArgs e)
		{
			try
			{
				payslipPassword = entryPassword.Text;
				MessagingCenter.Send(this, "PayslipPassword", payslipPassword);
				await PopupNavigation.Instance.PopAsync(true);
			}
			catch(Exception ex)
            {
				// If sending or closing throws, a toast shows the "Incorrect Password" resource
				// text in the current culture.
				ResourceManager resourceManager = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
				var ci = CrossMultilingual.Current.CurrentCultureInfo;
				DependencyService.Get<ToastReal>().Show(resourceManager.GetString("Incorrect Password", ci));
            }
			
			
		}
	}
}
