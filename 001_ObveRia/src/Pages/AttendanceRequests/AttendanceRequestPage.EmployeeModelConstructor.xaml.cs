/*
 * Builds an attendance-request page and restores a saved employee list for it. The constructor
 * picks the starting self/others segment from the user's role, fills the employees/visitors and
 * open/ended segment lists, and sets the binding contexts. If a current order is set, it then
 * shows the employees saved locally for that order, user and company who have not responded, are
 * not processed and are inside the organization. Tapping an employee opens a detail page for them.
 * The item template is built in code: a circular photo, a highlightable name and the enroll
 * number, then a separator.
 */
using ObveRia.Constants;
using ObveRia.Core.Models.AttendanceRequests;
using ObveRia.Core.Models.Employees;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Services.APIService;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity;
using PropertyChanged;
using System;
using System.Collections.Generic;
using System.Linq;
using ObveRia.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SegmentedControl.FormsPlugin.Abstractions;
using CustomerWorkspace.Helpers;
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;


namespace ObveRia.Pages.AttendanceRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [AddINotifyPropertyChangedInterface]
    public partial class AttendanceRequestPage : ContentPage
    {
		public AttendanceRequestPage(bool ForMe,EmployeeItemModel model)
		{
			InitializeComponent();
			// The role is lower-cased before it is compared with RoleTypes.Employee. An employee
			// starts on segment 0 and any other role on segment 1.
			if (UserInformationService.GetUserRole().ToLower() == RoleTypes.Employee)
				SelfSwitch.SelectedSegment = 0;
			else
				SelfSwitch.SelectedSegment = 1;
			Load();
			// The entry with Value false uses the Primary color and the entry with Value true uses
			// Gray100, so the two choices look different from the start.
			EmployeesTypes = new List<EmployeesType>
			{
				new EmployeesType{ Text= AppResources.Employees , Value=false , TextColor = (Color) Application.Current.Resources["Primary"], BorderColor = (Color) Application.Current.Resources["Primary"], BackgroundColor ="#FFFFFF"},
				new EmployeesType{ Text= AppResources.Visitors , Value=true, TextColor=(Color) Application.Current.Resources["Gray100"], BorderColor= (Color) Application.Current.Resources["Gray100"],BackgroundColor ="#FFFFFF"}
			};


			// The switch controls bind to the page itself, but the page's own BindingContext is a
			// new BasePageModel. The switches therefore read this page's properties, not the page
			// model's.
			EmaplyeeSwitcher.BindingContext = this;
			// The order comes from the static BasePageModel.order. A null or empty order skips the
			// restore of stored data below.
			order = BasePageModel.order;
			Requests = new List<AttendanceRequestsTypes>
			{
				new AttendanceRequestsTypes{ Text= AppResources.Running , Value=AttendanceRequestMode.Open , TextColor = (Color) Application.Current.Resources["Primary"], BorderColor = (Color) Application.Current.Resources["Primary"]},
				new AttendanceRequestsTypes{ Text= AppResources.Ended , Value=AttendanceRequestMode.Closed, TextColor=(Color) Application.Current.Resources["Gray100"], BorderColor= (Color) Application.Current.Resources["Gray100"]}
			};

			AttendanceRequestMode = AttendanceRequestMode.Open;
			requestsSwitch.BindingContext = this;
			this.BindingContext = new BasePageModel();
			IsValidateAttendanceRequest = false;
			// for get stored data
			if (!string.IsNullOrEmpty(order))
			{
				var result = EmployeeLocalBase.GetList();
				if (result.Count > 0)
				{
					// A saved record counts only if its order, user id and selected company id all
					// match the current session.
					if (result.Any(s => s.Order == order && s.Id == UserInformationService.GetUserId() && s.SelectedComapnyId == UserInformationService.GetCurrentCompanyId()))
					{
						var _employeeData = result.Where(s => s.Order == order && s.Id == UserInformationService.GetUserId() && s.SelectedComapnyId == UserInformationService.GetCurrentCompanyId()).ToList();
                        // Only the first matching record is used. If it has a null or empty
                        // Employees list, ItemsSource is left unset.
                        if(_employeeData.FirstOrDefault().Employees != null && _employeeData.FirstOrDefault().Employees.Count > 0)
						EmployeeListView.ItemsSource = _employeeData.FirstOrDefault().Employees.Where(em=>em.IsEmployeeResponse == false &&  em.IsProcessed == false && em.IsOutOfOrganization == false).ToList();
					}
				}
			}
		}

		private void EmployeeListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Tapped items that are not EmployeeItemModel are ignored.
			var studentSelected = e.Item as EmployeeItemModel;
			if (studentSelected != null)
				Navigation.PushAsync(new AttendanceRequestDataPage(studentSelected));
		}

		/// <summary>
		/// Builds the list cell in code and returns it as an object.
		/// </summary>
		private object LoadEmployeeItemTemplate()
		{
			var itemCell = new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell();

			var itemStackLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			itemStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

			var employeeStackLayout = new StackLayout
			{
				Margin = new Thickness(10),
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var employeeImage = new CircleImage
			{
				Aspect = Aspect.AspectFill,
				HeightRequest = 40,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 40
			};
			employeeImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircelImageBorderColor");
			// The image source is bound two-way to each item's EmployeeDefaultImage.
			employeeImage.SetBinding(Image.SourceProperty, new Binding("EmployeeDefaultImage", BindingMode.TwoWay));
			employeeStackLayout.Children.Add(employeeImage);

			var detailsStackLayout = new StackLayout
			{
				Margin = new Thickness(10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Start
			};

			var employeeNameLabel = new Telerik.XamarinForms.Input.AutoCompleteView.SuggestionItemLabel();
			employeeNameLabel.SetValue(Label.PaddingProperty, new Thickness(0, 0, 0, 0));
			employeeNameLabel.SetValue(Label.FontSizeProperty, 15d);
			// The highlight text is bound to the list view's Text, not to the item. The
			// highlighted part of each name follows that list-level value, while the full name
			// comes from EmployeeName.
			employeeNameLabel.SetBinding(Telerik.XamarinForms.Primitives.RadHighlightLabel.HighlightTextProperty, new Binding("Text", source: EmployeeListView));
			employeeNameLabel.SetDynamicResource(Telerik.XamarinForms.Primitives.RadHighlightLabel.HighlightTextColorProperty, "SuggestionItemLabelRedColor");
			employeeNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
			employeeNameLabel.SetBinding(Telerik.XamarinForms.Primitives.RadHighlightLabel.UnformattedTextProperty, new Binding("EmployeeName"));
			detailsStackLayout.Children.Add(employeeNameLabel);

			var enrollNumberLabel = new Label
			{
				Padding = new Thickness(0, 0, 0, 0),
				FontSize = 13,
				VerticalOptions = LayoutOptions.Center
			};
			enrollNumberLabel.SetBinding(Label.TextProperty, new Binding("EnrollNumber"));
			enrollNumberLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
			detailsStackLayout.Children.Add(enrollNumberLabel);

			employeeStackLayout.Children.Add(detailsStackLayout);
			itemStackLayout.Children.Add(employeeStackLayout);

			var separator = new BoxView
			{
				Margin = new Thickness(0, 10, 0, 0),
				HeightRequest = 1
			};
			// The separator uses the same dynamic background resource as the item container.
			separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
			itemStackLayout.Children.Add(separator);

			// The view is set on the cell only after all of its children have been added.
			itemCell.View = itemStackLayout;
			return itemCell;
		}
	}
}
