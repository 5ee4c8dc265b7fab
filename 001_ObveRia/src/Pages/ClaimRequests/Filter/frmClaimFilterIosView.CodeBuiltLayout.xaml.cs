/*
 * Builds the claim filter panel in code rather than XAML: a claim-type grid and a label grid (both
 * three-column, single-selection), a from/to date range, and Reset/Done buttons, all stacked in a
 * fixed 300-wide column. That column sits in an absolute layout inside a scroll view, and the
 * outer stack uses negative vertical margins. The static helpers share styling for section
 * headers, dividers and date fields. Colors come from dynamic resources, so they follow
 * resource-dictionary changes.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObveRia.Controls;
using ObveRia.Helpers;

namespace ObveRia.Pages.ClaimRequests.Filter
{
    public partial class frmClaimFilterIosView : ContentView
    {
        #region Constructors

        /// <summary>
        /// Assigns the named fields (collection views, date labels and pickers, buttons,
        /// FilterStack) and wires their event handlers, so those fields stay null until this has
        /// run.
        /// </summary>
        private void InitializeComponent()
        {
            var sections = new StackLayout();

            sections.Children.Add(CreateSectionLabel(Translate("ClaimType")));
            sections.Children.Add(CreateDivider());

            RequestTypeCollectionView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 3 },
                ItemTemplate = RequestTypeItemTemplate
            };
            RequestTypeCollectionView.SelectionChanged += RequestTypeCollectionView_SelectionChanged;

            var requestTypeStack = new StackLayout { HeightRequest = 250 };
            requestTypeStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            requestTypeStack.Children.Add(RequestTypeCollectionView);
            sections.Children.Add(requestTypeStack);

            sections.Children.Add(CreateSectionLabel("Label"));
            sections.Children.Add(CreateDivider());

            LabelCollectionView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 3 },
                ItemTemplate = LabelItemTemplate
            };
            LabelCollectionView.SelectionChanged += LabelCollectionView_SelectionChanged;

            var labelStack = new StackLayout { HeightRequest = 250 };
            labelStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            labelStack.Children.Add(LabelCollectionView);
            sections.Children.Add(labelStack);

            DOEGp = new StackLayout();
            DOEGp.Children.Add(CreateSectionLabel(Translate("Date")));
            DOEGp.Children.Add(CreateDivider());

            FromDate = new Label();
            FromDateSelected = new CustomDatePicker();
            FromDateSelected.DateSelected += DOE_FromDateSelected;
            FromDateSelected.Unfocused += fromdateselected_Unfocused;

            ToDate = new Label();
            ToDateSelected = new CustomDatePicker();
            ToDateSelected.DateSelected += DOE_ToDateSelected;
            ToDateSelected.Unfocused += todoeselect_Unfocused;

            var separator = new Label
            {
                FontFamily = (string)Application.Current.Resources["Roboto-Medium"],
                FontSize = 12,
                Text = "__"
            };

            var dateRangeStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 0, 10),
                Orientation = StackOrientation.Horizontal
            };
            dateRangeStack.Children.Add(CreateDateFrame(FromDate, FromDateSelected));
            dateRangeStack.Children.Add(separator);
            dateRangeStack.Children.Add(CreateDateFrame(ToDate, ToDateSelected));
            DOEGp.Children.Add(dateRangeStack);
            sections.Children.Add(DOEGp);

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
                Padding = new Thickness(0, 20, 0, 50),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            buttonStack.Children.Add(RejectBtn);
            buttonStack.Children.Add(ApproveBtn);
            sections.Children.Add(buttonStack);

            FilterStack = new StackLayout
            {
                Padding = new Thickness(0, 50, 0, 50),
                WidthRequest = 300
            };
            FilterStack.Children.Add(sections);

            var panel = new AbsoluteLayout { HorizontalOptions = LayoutOptions.End };
            panel.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            panel.Children.Add(FilterStack);

            var scrollView = new ScrollView { Content = panel };

            var rootStack = new StackLayout
            {
                Margin = new Thickness(0, -50, 0, -50),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            rootStack.Children.Add(scrollView);

            Content = rootStack;
        }

        private static string Translate(string key)
        {
            // Invokes the markup extension directly with a null service provider and casts its
            // result to the string shown for key.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static Label CreateSectionLabel(string text)
        {
            var label = new Label
            {
                Margin = new Thickness(10, 10, 0, 0),
                FontFamily = (string)Application.Current.Resources["Roboto-Medium"],
                FontSize = 12,
                Text = text
            };
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            return label;
        }

        private static BoxView CreateDivider()
        {
            var divider = new BoxView
            {
                Margin = new Thickness(0, 0, 10, 0),
                HeightRequest = 1
            };
            divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightColor");
            return divider;
        }

        private static Frame CreateDateFrame(Label dateLabel, CustomDatePicker datePicker)
        {
            // Styles the caller's label in place rather than creating one, so the FromDate/ToDate
            // fields keep referring to the label that is displayed.
            dateLabel.FontSize = 15;
            dateLabel.LineBreakMode = LineBreakMode.TailTruncation;
            dateLabel.Text = "M/Y";
            dateLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");

            var labelStack = new StackLayout
            {
                Padding = new Thickness(7, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            labelStack.Children.Add(dateLabel);

            var iconStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 7, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            iconStack.Children.Add(new Image { HeightRequest = 20, Source = "calendar.png", WidthRequest = 20 });

            var displayStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            displayStack.Children.Add(labelStack);
            displayStack.Children.Add(iconStack);
            Grid.SetRow(displayStack, 0);

            datePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The picker shares row 0 with the display stack and is added after it, so it sits on
            // top; near-zero opacity and a transparent background let the label and calendar icon
            // show while taps reach the picker.
            datePicker.Opacity = 0.1;
            datePicker.VerticalOptions = LayoutOptions.FillAndExpand;
            datePicker.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            Grid.SetRow(datePicker, 0);

            var grid = new Grid();
            // One 18-high row holds both overlapping children.
            grid.RowDefinitions.Add(new RowDefinition { Height = 18 });
            grid.Children.Add(displayStack);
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

        #endregion
    }
}
