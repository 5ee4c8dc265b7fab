/*
 * Builds the whole change-password page in code. A Shell title bar holds the title, a profile icon
 * and a notification bell with a hidden badge. A rounded card holds three masked password entries,
 * each with an eye icon, plus two hidden error labels, a policy link and a Save button that starts
 * disabled. InitializeComponent keeps these controls in fields so the handlers it wires can read
 * and toggle them. Helper methods build the repeated controls and attach the handler they are
 * given.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using ObveRia.ViewModels;
using ObveRia.Services;
using ObveRia.Services.Payslip;
using ObveRia.Models;
using ObveRia.Helpers;
using ObveRia.Views;
using ObveRia.Controls;

namespace ObveRia.Pages.ChangePayslipPassword
{
    public partial class ChangePayslipPasswordPage : ContentPage
    {
        // The views InitializeComponent builds (this page has no XAML).
        Label title, currentPasswordLbl, samepasswordError, passnotmatchErr;
        Image personImg, notiImg, currentPasswordImg, newPasswordImg, comfirmPasswordImg;
        BadgeView notiCount;
        StackLayout stkIcon, mainStack, currentPasswordStk;
        Entry currentpassword, newpassword, confirmpassword;
        Button btnChange;

        private void InitializeComponent()
        {
            // Navigation bar: page title on the left, profile and notification icons on the right
            title = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = Translate("Change Password")
            };
            title.SetDynamicResource(Label.TextColorProperty, "PrimaryNavigationTitle");

            var titleStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            titleStack.Children.Add(title);

            personImg = new Image
            {
                HeightRequest = 23,
                Source = "person_navigation.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23
            };

            var personStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 10, 0)
            };
            var personTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            personTap.Tapped += Person_Navigation_Tapped;
            personStack.GestureRecognizers.Add(personTap);
            personStack.Children.Add(personImg);

            notiImg = new Image
            {
                HeightRequest = 23,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23,
                Source = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS
                    ? ImageSource.FromFile("bell.png")
                    : null
            };

            notiCount = new BadgeView
            {
                IsVisible = false
            };
            notiCount.SetDynamicResource(BadgeView.BadgeColorProperty, "BadgeColor");

            var notiLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var notiTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            notiTap.Tapped += Noti_Tabbed;
            notiLayout.GestureRecognizers.Add(notiTap);
            notiLayout.Children.Add(notiImg, Constraint.Constant(0), Constraint.Constant(0));
            notiLayout.Children.Add(notiCount,
                Constraint.RelativeToView(notiImg, (parent, view) => view.X + 12),
                Constraint.RelativeToView(notiImg, (parent, view) => view.Y - 1));

            stkIcon = new StackLayout
            {
                Padding = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            stkIcon.Children.Add(personStack);
            stkIcon.Children.Add(notiLayout);

            var navigationBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            navigationBar.Children.Add(titleStack);
            navigationBar.Children.Add(stkIcon);
            Shell.SetTitleView(this, navigationBar);

            // Page content
            var pageStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pageStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var spacer = new StackLayout
            {
                HeightRequest = 10
            };
            spacer.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            pageStack.Children.Add(spacer);

            var roundedView = new RoundedCornerView
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            roundedView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedView.SetDynamicResource(RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedView.SetValue(RoundedCornerView.CornerRadiusProperty, 30d);
            roundedView.SetValue(RoundedCornerView.HorizontalShadowOffsetProperty, 5d);
            roundedView.SetValue(RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");
            roundedView.SetDynamicResource(RoundedCornerView.ShadowColorProperty, "ShadowColor");
            roundedView.SetValue(RoundedCornerView.VerticalShadowOffsetProperty, 5d);

            mainStack = new StackLayout
            {
                Padding = new Thickness(20),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            // Current password
            currentPasswordLbl = CreateFieldLabel("Current Password");
            mainStack.Children.Add(currentPasswordLbl);

            currentpassword = CreatePasswordEntry(valide_currentpass);
            currentPasswordImg = CreateEyeImage(ShowCurrentPassword);
            currentPasswordStk = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            currentPasswordStk.Children.Add(currentpassword);
            currentPasswordStk.Children.Add(currentPasswordImg);
            mainStack.Children.Add(currentPasswordStk);

            // New password
            mainStack.Children.Add(CreateFieldLabel("New Password"));

            newpassword = CreatePasswordEntry(newpass_textchange);
            newPasswordImg = CreateEyeImage(ShowNewPassword);
            var newPasswordStk = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            newPasswordStk.Children.Add(newpassword);
            newPasswordStk.Children.Add(newPasswordImg);
            mainStack.Children.Add(newPasswordStk);

            samepasswordError = CreateErrorLabel("CurrentNewPassword");
            mainStack.Children.Add(samepasswordError);

            // Confirm password
            mainStack.Children.Add(CreateFieldLabel("Confirm Password"));

            confirmpassword = CreatePasswordEntry(confirmpass_textchange);
            comfirmPasswordImg = CreateEyeImage(ShowComfirmPassword);
            var confirmPasswordStk = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            confirmPasswordStk.Children.Add(confirmpassword);
            confirmPasswordStk.Children.Add(comfirmPasswordImg);
            mainStack.Children.Add(confirmPasswordStk);

            passnotmatchErr = CreateErrorLabel("PasswordNotMatch");
            mainStack.Children.Add(passnotmatchErr);

            // Password policy link
            var policyLabel = new Label
            {
                Margin = new Thickness(0, 0, 8, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                Text = Translate("Password Policy")
            };
            policyLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextBlueColor");

            var policyImg = new Image
            {
                HeightRequest = 15,
                Source = "passPolicy.png",
                WidthRequest = 15
            };

            var policyStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var policyTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            policyTap.Tapped += PasswordPolicy;
            policyStack.GestureRecognizers.Add(policyTap);
            policyStack.Children.Add(policyLabel);
            policyStack.Children.Add(policyImg);

            var policyRow = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            policyRow.Children.Add(policyStack);
            mainStack.Children.Add(policyRow);

            // Save button
            btnChange = new Button
            {
                CornerRadius = 20,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                HeightRequest = 44,
                IsEnabled = false,
                Text = Translate("Save")
            };
            btnChange.SetDynamicResource(VisualElement.BackgroundColorProperty, "LabelTextGreenColor");
            btnChange.SetDynamicResource(Button.TextColorProperty, "LabelTextWhiteColor");
            btnChange.Clicked += change_password;

            var buttonStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 20),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            buttonStack.Children.Add(btnChange);
            mainStack.Children.Add(buttonStack);

            roundedView.Children.Add(mainStack);
            pageStack.Children.Add(roundedView);
            Content = pageStack;
        }

        private static string Translate(string text)
        {
            // Passes no service provider, so the translation is fetched outside XAML, and the
            // result is cast to string.
            return (string)new TranslateExtension { Text = text }.ProvideValue(null);
        }

        private static Label CreateFieldLabel(string text)
        {
            var label = new Label
            {
                Margin = new Thickness(0, 20, 0, -3),
                FontSize = 15,
                Text = Translate(text)
            };
            // A dynamic resource lets the color follow theme changes at run time.
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            return label;
        }

        /// <summary>
        /// Starts hidden, and its text is looked up through Translate by key.
        /// </summary>
        private static Label CreateErrorLabel(string text)
        {
            var label = new Label
            {
                IsVisible = false,
                Text = Translate(text)
            };
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextRedColor");
            return label;
        }

        private static Entry CreatePasswordEntry(EventHandler<TextChangedEventArgs> textChanged)
        {
            var entry = new Entry
            {
                FontSize = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsPassword = true
            };
            entry.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            entry.SetDynamicResource(Entry.PlaceholderColorProperty, "EntryPleaceholderColor");
            entry.SetDynamicResource(Entry.TextColorProperty, "PrimaryTextColor");
            // Each entry is wired to its own handler before it is returned.
            entry.TextChanged += textChanged;
            return entry;
        }

        /// <summary>
        /// Shows the crossed-eye icon at first, and a single tap runs the handler it was given.
        /// </summary>
        private static Image CreateEyeImage(EventHandler tapped)
        {
            var image = new Image
            {
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                Source = "eyecross",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 25
            };
            image.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += tapped;
            image.GestureRecognizers.Add(tap);
            return image;
        }
    }
}
