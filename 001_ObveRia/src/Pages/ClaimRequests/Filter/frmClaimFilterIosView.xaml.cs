/*
 * Shows a filter panel for claim requests, where the user picks a from/to date, claim labels and
 * request types, all kept in App-wide fields so a reopened panel shows the previous choice. The
 * constructor and Reset call GetFilterLabels, which restores saved dates and either reuses the App
 * collections or rebuilds them. Two hard-coded request types are used, and labels come from a web
 * API. The selection handlers toggle a flag and colours on each item. Done copies everything back
 * to App, joins the selected ids and sends them through MessagingCenter before closing the popup.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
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
    public partial class frmClaimFilterIosView : ContentView
    {
        /// <summary>
        /// Placeholder text for a date label with no date chosen; the Unfocused handlers compare
        /// against it to tell an empty label from a filled one.
        /// </summary>
        string defaultDate = "M/Y";
        /// <summary>
        /// Set by Click_Reset just before it moves a picker back to today, so the DateSelected
        /// event that follows is consumed instead of writing today into the label.
        /// </summary>
        bool resetStatus;
        string claimLabels = string.Empty;
        string requestTypes = string.Empty;

        /// <summary>
        /// Item sources for the two CollectionViews; after Done or a reload these may be the same
        /// instances as App.ClaimLabels and App.ClaimRequestTypes, so toggling items also changes
        /// the App state.
        /// </summary>
        ObservableCollection<ClaimLabel> labelCollections = new ObservableCollection<ClaimLabel>();
        ObservableCollection<ClaimRequestType> requestTypeCollections = new ObservableCollection<ClaimRequestType>();
        public frmClaimFilterIosView()
        {
            InitializeComponent();
            // Binding to itself lets the XAML bind directly to members of this view.
            BindingContext = this;
            // Runs async void without being awaited, so the labels list may fill in after the
            // constructor has returned.
            GetFilterLabels();
            var screenHeight = App._SCREEN_HEIGHT;
            FilterStack.HeightRequest = App._SCREEN_HEIGHT + 120;
        }
        /// <summary>
        /// default(DateTime) means no date is chosen; Done passes that value on unchanged.
        /// </summary>
        public DateTime fromDate;
        public DateTime toDate;
        private void DOE_FromDateSelected(object sender, DateChangedEventArgs e)
        {
            // A change caused by Reset only clears the flag, and the label keeps the placeholder.
            if (!resetStatus)
            {
                fromDate = e.NewDate;
                FromDate.Text = fromDate.Date.ToString();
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
        /// Fills the label when the picker closes while the label still shows the placeholder,
        /// covering cases where no DateSelected event fired, for example confirming the date the
        /// picker already showed.
        /// </summary>
        private void fromdateselected_Unfocused(object sender, FocusEventArgs e)
        {
            if(defaultDate == FromDate.Text)
            {
                if(FromDateSelected.clickFlag == true)
                {
                    FromDate.FontSize = 12;
                    FromDate.Text = FromDateSelected.Date.ToString();
                    fromDate = FromDateSelected.Date;
                }
            }
        }

        private void todoeselect_Unfocused(object sender, FocusEventArgs e)
        {
            if (defaultDate == ToDate.Text)
            {
                if (ToDateSelected.clickFlag == true)
                {
                    ToDate.FontSize = 12;
                    ToDate.Text = ToDateSelected.Date.ToString();
                    toDate = ToDateSelected.Date;
                }
            }
        }
        private async void Click_Reset(object sender, EventArgs e)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Reseting Filters...", MaskType.Clear);
                ToDate.FontSize = 15;
                FromDate.FontSize = 15;
                fromDate = new DateTime();
                // The flag is set only when the date really changes, because otherwise no
                // DateSelected event fires and the flag would swallow the user's next real pick.
                if (FromDateSelected.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    FromDateSelected.Date = DateTime.Now;
                }
                FromDate.Text = defaultDate;
                toDate = new DateTime();
                if (ToDateSelected.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    ToDateSelected.Date = DateTime.Now;
                }
                ToDate.Text = defaultDate;                
                // Emptying the App collections makes GetFilterLabels rebuild the request types and
                // fetch the labels again. If the local collections are those same instances, they
                // are emptied too.
                App.ClaimRequestTypes.Clear();
                App.ClaimLabels.Clear();
                // new DateTime() is the marker for no date, which GetFilterLabels checks.
                App.claimFromDate = new DateTime();
                App.claimToDate = new DateTime();
                GetFilterLabels();
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await PopupNavigation.Instance.PopAsync();
            }
        }
        private void Click_Done(object sender, EventArgs e)
        {
            try
            {
                // The collections are shared by reference rather than copied, so the toggled flags
                // stay in App for the next time the panel opens.
                App.ClaimLabels = labelCollections;
                App.ClaimRequestTypes = requestTypeCollections;
                App.claimFromDate = fromDate;
                App.claimToDate = toDate;
                foreach (var label in App.ClaimLabels)
                {
                    if (label.isLabelSelected)
                    {
                        // Builds a comma-separated id list; with labels 3 and 7 selected, this
                        // gives "3", then "3,7".
                        if(claimLabels.Length==0)
                            claimLabels = label.LabelId.ToString();
                        else
                            claimLabels = claimLabels + "," + label.LabelId.ToString();
                    }
                }
                foreach (var type in App.ClaimRequestTypes)
                {
                    if(type.isRequestTypeSelected)
                    {
                        if (requestTypes.Length == 0)
                            requestTypes = type.RequestTypeId.ToString();
                        else
                            requestTypes = requestTypes + "," + type.RequestTypeId.ToString();
                    }
                }
                // An anonymous object with the joined id strings and both dates; receivers get it
                // as the message argument.
                filters = new
                {
                    claimLabels,
                    requestTypes,
                    fromDate,
                    toDate
                };
                App.claimFromDate = fromDate;
                App.claimToDate = toDate;
                // The same payload goes out under two message names, so listeners on either name
                // get it.
                MessagingCenter.Send(this, "ClaimFilters", filters);
                MessagingCenter.Send(this, "ClaimApproveFilters", filters);
                PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                PopupNavigation.Instance.PopAsync();
            }
        }
        object filters;
        private async void GetFilterLabels()
        {
            // Restores previously applied dates into both the labels and the pickers.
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
            // With no saved request types, the two fixed entries are rebuilt; otherwise the saved
            // collection, with its selection flags, is reused.
            if(App.ClaimRequestTypes.Count == 0)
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
                requestTypeCollections = App.ClaimRequestTypes;                
                RequestTypeCollectionView.ItemsSource = requestTypeCollections;
            }
            // Labels are fetched only when none are saved, so their selection survives a reopen
            // until Reset.
            if(App.ClaimLabels.Count == 0)
            {
                //get labels                
                try
                {
                    // Expects a JSON object whose "data" property holds the label array.
                    JObject obj = JObject.Parse(await HttpGlobalFunction.HttpGetShareApi("api", "Label", "GetClaimLabels",true));
                    if (obj["data"] != null)
                    {
                        labelCollections = JsonConvert.DeserializeObject<ObservableCollection<ClaimLabel>>(obj["data"].ToString());
                        LabelCollectionView.ItemsSource = labelCollections;
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                labelCollections = App.ClaimLabels;                
                LabelCollectionView.ItemsSource = labelCollections;
            }
            
        }

        private void LabelCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Each tap toggles the item instead of relying on CollectionView selection, and
                // swaps the colours between the primary and select resource pairs.
                ClaimLabel selectClaimLabel = (ClaimLabel)e.CurrentSelection[0];
                if (selectClaimLabel.isLabelSelected)
                {
                    selectClaimLabel.isLabelSelected = false;
                    selectClaimLabel.Backgroundcolor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    selectClaimLabel.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryButtonTextColor"];
                }
                else
                {
                    selectClaimLabel.isLabelSelected = true;
                    selectClaimLabel.Backgroundcolor = (Color)Xamarin.Forms.Application.Current.Resources["SelectButtonBackgroundColor"];
                    selectClaimLabel.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["SelectButtonTextColor"];
                }
                ((CollectionView)sender).SelectedItem = null;
            }
            catch (Exception)
            {

            }
        }

        private void RequestTypeCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Works like the label handler; the isRequestTypeSelected flag set here is what
                // Done reads when joining the request type ids.
                ClaimRequestType selectClaimType = (ClaimRequestType)e.CurrentSelection[0];
                if(selectClaimType.isRequestTypeSelected)
                {
                    selectClaimType.isRequestTypeSelected = false;
                    selectClaimType.Backgroundcolor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    selectClaimType.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryButtonTextColor"];
                }
                else
                {
                    selectClaimType.isRequestTypeSelected = true;
                    selectClaimType.Backgroundcolor = (Color)Xamarin.Forms.Application.Current.Resources["SelectButtonBackgroundColor"];
                    selectClaimType.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["SelectButtonTextColor"];
                }
                ((CollectionView)sender).SelectedItem = null;
            }
            catch (Exception)
            {

            }
        }
    }
}
