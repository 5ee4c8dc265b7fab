/*
 * Builds the claim filter panel in code: claim-type and label chip grids, a from/to date range,
 * and Reset and Done buttons wired to the class's handlers.
 */
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.ViewModels;
using System;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimRequests.Filter  {
	public partial class frmClaimFilterAndroidView : ContentView
	{
		CollectionView RequestTypeCollectionView, LabelCollectionView;
		Label FromDate, ToDate;
		/// <summary>
		/// Each picker shares a grid row with its label at 0.1 opacity, so a tap opens the picker
		/// while the label stays visible.
		/// </summary>
		CustomDatePicker FromDateSelected, ToDateSelected;
		RadExpander DOEGp;
		Button RejectBtn, ApproveBtn;
		Frame FilterStack;

		private void InitializeComponent()
		{
			string Translate(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);

			RadExpander CreateExpander(string headerText, View content)
			{
				var headerLabel = new Label { Padding = new Thickness(5), Text = headerText };
				headerLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

				var header = new ExpanderHeader
				{
					IndicatorLocation = ExpandCollapseIndicatorLocation.End,
					IndicatorText = "›",
					Content = headerLabel
				};
				header.SetValue(ExpandableViewHeader.PaddingProperty, new Thickness(3));
				header.SetDynamicResource(ExpandableViewHeader.BackgroundColorProperty, "ExpanderHeaderBackgroundColor");

				return new RadExpander
				{
					Margin = new Thickness(0, 10, 0, 0),
					Header = header,
					Content = content
				};
			}

			StackLayout CreateCollectionStack(CollectionView collectionView, EventHandler<Xamarin.Forms.SelectionChangedEventArgs> selectionChanged, DataTemplate itemTemplate)
			{
				collectionView.SelectionChanged += selectionChanged;
				collectionView.SelectionMode = SelectionMode.Single;
				collectionView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 3 };
				collectionView.ItemTemplate = itemTemplate;

				var stack = new StackLayout { HeightRequest = 250 };
				stack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
				stack.Children.Add(collectionView);
				return stack;
			}

			Frame CreateDateFrame(Label dateLabel, CustomDatePicker datePicker)
			{
				dateLabel.FontSize = 15;
				dateLabel.LineBreakMode = LineBreakMode.TailTruncation;
				dateLabel.Text = "M/Y";
				dateLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");

				var labelStack = new StackLayout
				{
					Padding = new Thickness(7, 0, 0, 0),
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Children = { dateLabel }
				};
				var iconStack = new StackLayout
				{
					Padding = new Thickness(0, 0, 7, 0),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Children = { new Image { HeightRequest = 20, Source = "calendar.png", WidthRequest = 20 } }
				};
				var rowStack = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					Children = { labelStack, iconStack }
				};
				Grid.SetRow(rowStack, 0);

				datePicker.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
				datePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
				datePicker.Opacity = 0.1;
				datePicker.VerticalOptions = LayoutOptions.FillAndExpand;
				Grid.SetRow(datePicker, 0);

				var grid = new Grid();
				grid.RowDefinitions.Add(new RowDefinition { Height = 18 });
				grid.Children.Add(rowStack);
				grid.Children.Add(datePicker);

				var frame = new Frame
				{
					Padding = new Thickness(7),
					CornerRadius = 20,
					HasShadow = false,
					HeightRequest = 28,
					WidthRequest = 110,
					Content = grid
				};
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
				frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");
				return frame;
			}

			RequestTypeCollectionView = new CollectionView();
			var requestTypeExpander = CreateExpander(Translate("ClaimType"),
				CreateCollectionStack(RequestTypeCollectionView, RequestTypeCollectionView_SelectionChanged, CreateChipTemplate("RequestTypeName")));

			LabelCollectionView = new CollectionView();
			var labelExpander = CreateExpander("Label",
				CreateCollectionStack(LabelCollectionView, LabelCollectionView_SelectionChanged, CreateChipTemplate("LabelName")));

			FromDate = new Label();
			FromDateSelected = new CustomDatePicker();
			FromDateSelected.DateSelected += DOE_FromDateSelected;
			FromDateSelected.Unfocused += fromdateselected_Unfocused;

			ToDate = new Label();
			ToDateSelected = new CustomDatePicker();
			ToDateSelected.DateSelected += DOE_ToDateSelected;
			ToDateSelected.Unfocused += todoeselect_Unfocused;

			var separatorLabel = new Label
			{
				FontFamily = (string)Application.Current.Resources["Roboto-Medium"],
				FontSize = 12,
				Text = "__"
			};

			var dateStack = new StackLayout
			{
				Margin = new Thickness(10, 10, 0, 10),
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					CreateDateFrame(FromDate, FromDateSelected),
					separatorLabel,
					CreateDateFrame(ToDate, ToDateSelected)
				}
			};
			DOEGp = CreateExpander(Translate("Date"), dateStack);

			RejectBtn = new Button
			{
				BorderWidth = 1,
				CornerRadius = 22,
				FontSize = 13,
				HeightRequest = 44,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Text = Translate("Reset"),
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 120
			};
			RejectBtn.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
			RejectBtn.SetDynamicResource(Button.BorderColorProperty, "BorderColor");
			RejectBtn.SetDynamicResource(Button.TextColorProperty, "ButtonTextGreyColor");
			RejectBtn.Clicked += Click_Reset;

			ApproveBtn = new Button
			{
				CornerRadius = 22,
				FontSize = 13,
				HeightRequest = 44,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Text = Translate("Done"),
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 120
			};
			ApproveBtn.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundGreenColor");
			ApproveBtn.SetDynamicResource(Button.TextColorProperty, "ButtonTextWhiteColor");
			ApproveBtn.Clicked += Click_Done;

			var buttonStack = new StackLayout
			{
				Margin = new Thickness(0, 0, 0, 20),
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.End,
				Children = { RejectBtn, ApproveBtn }
			};

			var filterContent = new StackLayout
			{
				Children = { requestTypeExpander, labelExpander, DOEGp, buttonStack }
			};

			FilterStack = new Frame
			{
				Padding = new Thickness(0, 50, 0, 50),
				WidthRequest = 300,
				Content = filterContent
			};
			FilterStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

			var absoluteLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.End };
			absoluteLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
			absoluteLayout.Children.Add(FilterStack);

			var scrollView = new ScrollView { Content = absoluteLayout };

			var rootStack = new StackLayout
			{
				Margin = new Thickness(0, -50, 0, -50),
				VerticalOptions = LayoutOptions.StartAndExpand,
				Children = { scrollView }
			};

			Content = rootStack;
		}
	}
}
