/*
 * Drives a claim filter panel shown in a popup, where the user picks a from and to date and
 * toggles claim labels and request types. The filter state lives in static members on App, so
 * GetFilterLabels, run from the constructor and again after Reset, restores the last applied dates
 * and collections. When those collections are empty it builds the two fixed request types and
 * fetches the labels from the server. Tapping a label or type toggles its selected flag and
 * colors. Click_Done copies the state back to App, sends the selected IDs as comma-separated
 * strings through MessagingCenter and closes the popup, while Click_Reset clears App's state and
 * reloads the defaults.
 */
using Acr.UserDialogs;
using ObveRia.Controls;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimRequests.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmClaimFilterAndroidView : ContentView
    {
        public frmClaimFilterAndroidView()
        {
            InitializeComponent();
            // XAML bindings resolve against this view's own members.
            BindingContext = this;
            // GetFilterLabels is async void, so the constructor returns before the label request
            // finishes and the label list fills in later.
            GetFilterLabels();

            var _HEIGHT = App._SCREEN_HEIGHT;
            FilterStack.HeightRequest = App._SCREEN_HEIGHT + 120;
        }
        /// <summary>
        /// Placeholder shown in both date labels while no date is chosen; the unfocus handlers
        /// compare against it.
        /// </summary>
        string defaultDate = "M/Y";
        /// <summary>
        /// Set by Click_Reset just before it moves a picker back to today, so the DateSelected
        /// handler that follows skips that change instead of treating it as a user choice.
        /// </summary>
        bool resetStatus = false;
        /// <summary>
        /// default(DateTime) in fromDate and toDate means no date chosen; GetFilterLabels and
        /// Click_Done rely on that sentinel.
        /// </summary>
        public DateTime fromDate;
        public DateTime toDate;
        /// <summary>
        /// Comma-separated IDs built by Click_Done; this and requestTypes start empty and are only
        /// appended to.
        /// </summary>
        string claimLabels = string.Empty;
        string requestTypes = string.Empty;
        ObservableCollection<ClaimLabel> labelCollections = new ObservableCollection<ClaimLabel>();
        ObservableCollection<ClaimRequestType> requestTypeCollections = new ObservableCollection<ClaimRequestType>();
        object filters;
        private void DOE_FromDateSelected(object sender, DateChangedEventArgs e)
        {
                // A change caused by Reset consumes the flag once and leaves the label on its
                // placeholder.
                if (!resetStatus)
                {
                    fromDate = e.NewDate;
                    FromDate.Text =  fromDate.Date.ToString();
                    FromDate.FontSize = 12;
                }
                else
                {
                    resetStatus = false;
                }
        }
        private void DOE_ToDateSelected(object sender, DateChangedEventArgs e)
        {
            if (!resetStatus)
            {
                toDate = e.NewDate;
                ToDate.Text = toDate.Date.ToString();
                ToDate.FontSize = 12;
            }
            else
            {
                resetStatus = false;
            }


        }

        /// <summary>
        /// If the user confirms the date the picker already shows, no date-change event fires, so
        /// on unfocus the label is still "M/Y"; the picker's clickFlag then marks that a pick
        /// happened and its current date is adopted.
        /// </summary>
        private void fromdateselected_Unfocused(object sender, FocusEventArgs e)
        { 
            if(defaultDate == FromDate.Text && FromDateSelected.clickFlag)
            {
                FromDate.FontSize = 12;
                FromDate.Text = FromDateSelected.Date.ToString();
                fromDate = FromDateSelected.Date;
            }
        }

        private void todoeselect_Unfocused(object sender, FocusEventArgs e)
        {
            if (defaultDate == ToDate.Text && ToDateSelected.clickFlag)
            {
                ToDate.FontSize = 12;
                ToDate.Text = ToDateSelected.Date.ToString();
                toDate = ToDateSelected.Date;
            }
        }

        private async void Click_Reset(object sender, EventArgs e)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Reseting Filters...");

                // Font size 15 is the placeholder style; a chosen date uses 12.
                ToDate.FontSize = 15;
                FromDate.FontSize = 15;
                fromDate = new DateTime();

                // The flag is raised only when the picker date will actually change, so that a
                // change event exists to consume it.
                if (FromDateSelected.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    FromDateSelected.Date = DateTime.Now;
                }
                FromDate.Text = "M/Y";
                toDate = new DateTime();

                if (ToDateSelected.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    ToDateSelected.Date = DateTime.Now;
                }               
                ToDate.Text = "M/Y";
                // Clearing App's lists and zeroing its dates makes GetFilterLabels below rebuild
                // the request types and fetch the labels again instead of reusing the old
                // selections.
                App.ClaimRequestTypes.Clear();
                App.ClaimLabels.Clear();
                App.claimFromDate = new DateTime();
                App.claimToDate = new DateTime();

                GetFilterLabels();

                // GetFilterLabels is not awaited, so the loading dialog closes before the label
                // fetch completes.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception es)
            {
                // On any failure the dialog is hidden and the popup closed.
                UserDialogs.Instance.HideLoading();
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// The collections are handed to App as the same instances, so the toggled flags stay
        /// visible the next time the panel opens.
        /// </summary>
        private void Click_Done(object sender, EventArgs e)
        {
            try
            {
                App.ClaimLabels = labelCollections;
                App.ClaimRequestTypes = requestTypeCollections;
                App.claimFromDate = fromDate;
                App.claimToDate = toDate;

                // Only selected items contribute; for example labels with IDs 3 and 7 selected
                // give "3,7", and no selection leaves an empty string.
                foreach (ClaimLabel label in App.ClaimLabels)
                {
                    if (label.isLabelSelected)
                    {
                        if(claimLabels.Length == 0)
                        {
                            claimLabels = label.LabelId.ToString();
                        }
                        else
                        {
                            claimLabels = claimLabels + ","+ label.LabelId.ToString();
                        }
                    }
                }

                foreach (ClaimRequestType requestType in App.ClaimRequestTypes)
                {
                    if (requestType.isRequestTypeSelected)
                    {
                        if (requestTypes.Length == 0)
                        {
                            requestTypes = requestType.RequestTypeId.ToString();
                        }
                        else
                        {
                            requestTypes = requestTypes + "," + requestType.RequestTypeId.ToString();
                        }
                    }
                }

                // Unset dates travel as default(DateTime), which receivers must read as no bound.
                filters = new { claimLabels = claimLabels, requestTypes = requestTypes, fromDate = fromDate, toDate = toDate };
                App.claimFromDate = fromDate;
                App.claimToDate = toDate;
                // The same payload goes out under two message names so that subscribers of either
                // list get the filter.
                MessagingCenter.Send(this, "ClaimFilters", filters);
                MessagingCenter.Send(this, "ClaimApproveFilters", filters);
                PopupNavigation.Instance.PopAsync();
            }
            catch (Exception es)
            {
                PopupNavigation.Instance.PopAsync();
            }
        }

     

        /// <summary>
        /// Loads the panel's state from App, falling back to defaults when App holds nothing.
        /// </summary>
        private async void GetFilterLabels()
        {
            // A non-default date on App is a previously applied filter, so both the label and the
            // picker are restored to it.
            if (App.claimFromDate != new DateTime())
            {
                FromDate.Text = App.claimFromDate.Date.ToString();
                FromDate.FontSize = 12;
                fromDate = App.claimFromDate;
                FromDateSelected.Date = fromDate;
            }
            if (App.claimToDate != new DateTime())
            {
                ToDate.Text = App.claimToDate.Date.ToString();
                ToDate.FontSize = 12;
                toDate = App.claimToDate;
                ToDateSelected.Date = toDate;
            }
            // With no saved request types the two fixed ones, IDs "0" and "1", are built with
            // nothing selected.
            if (App.ClaimRequestTypes.Count == 0)
            {
                requestTypeCollections.Clear();
                requestTypeCollections.Add(new ClaimRequestType()
                {
                    RequestTypeId = "0",
                    RequestTypeName = "Leave From OT"
                });
                requestTypeCollections.Add(new ClaimRequestType()
                {
                    RequestTypeId = "1",
                    RequestTypeName = "Claim"
                });
                RequestTypeCollectionView.ItemsSource = requestTypeCollections;
            }
            else
            {
                // Reusing App's collection keeps the earlier selections and colors.
                requestTypeCollections = App.ClaimRequestTypes;
                RequestTypeCollectionView.ItemsSource = requestTypeCollections;
            }

            // Labels come from the server only when App holds none, as on first open or after
            // Reset.
            if (App.ClaimLabels.Count == 0)
            {
                try
                {
                    // The response is a JSON object whose "data" member holds the label array.
                    string labels = await HttpGlobalFunction.HttpGetShareApi("api", "Label", "GetClaimLabels", true, null);

                    var result = JObject.Parse(labels);
                    if (result["data"] != null)
                    {

                        // If the request or parsing throws, the empty catch leaves
                        // labelCollections as it was and the label list shows nothing new.
                        labelCollections = JsonConvert.DeserializeObject<ObservableCollection<ClaimLabel>>(result["data"].ToString());
                        LabelCollectionView.ItemsSource = labelCollections;
                    }
                    
                }
                catch (Exception es)
                {

                }
            }
            else
            {
                labelCollections = App.ClaimLabels;
                LabelCollectionView.ItemsSource = labelCollections;
            }
        }

        /// <summary>
        /// Tapping works as a toggle: each tap flips the item's flag and swaps its colors between
        /// the Primary and Select button resources.
        /// </summary>
        private void LabelCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var cv = (CollectionView)sender;
                // Clearing SelectedItem below raises this handler again with an empty
                // CurrentSelection; the [0] access then throws and the empty catch ends that call.
                var selecteditem = ((ClaimLabel)e.CurrentSelection[0]);
                if (selecteditem.isLabelSelected)
                {
                    selecteditem.isLabelSelected = false;
                    selecteditem.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    selecteditem.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                else
                {
                    selecteditem.isLabelSelected = true;
                    selecteditem.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    selecteditem.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }
                // Clearing the selection lets the same item be tapped again to toggle it back.
                cv.SelectedItem = null;
            }
            catch (Exception es)
            {

            }

        }

        /// <summary>
        /// Same toggle as the label handler, applied to request types, including the re-entry with
        /// an empty selection that the catch absorbs.
        /// </summary>
        private void RequestTypeCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var cv = (CollectionView)sender;
                var selecteditem = ((ClaimRequestType)e.CurrentSelection[0]);
                if (selecteditem.isRequestTypeSelected)
                {
                    selecteditem.isRequestTypeSelected = false;
                    selecteditem.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    selecteditem.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                else
                {
                    selecteditem.isRequestTypeSelected = true;
                    selecteditem.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    selecteditem.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }
                cv.SelectedItem = null;
            }
            catch (Exception es)
            {
            }
        }
    }
}
