/*
 * A Xamarin.Forms view that lets the user pick one label of a fixed label type from a searchable
 * list in a popup, and then shows the chosen label's name. The list is fetched from the shared API
 * ten items at a time. Typing in the search bar waits 1.5 seconds after the last keystroke, then
 * reloads from page 1. Scrolling requests further pages through load-on-demand. A page counter, a
 * busy flag and a load-on-demand flag are shared by every fetch path.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelPopupView : ContentView
    {
        #region Private Variables
        /// <summary>
        /// Filter text sent with each request; whitespace-only input is stored as empty and trimmed
        /// again when sent.
        /// </summary>
        private string LabelName { get; set; } = "";
        /// <summary>
        /// Page counter: 0 means nothing is loaded yet, because GetTaskLabels pre-increments it
        /// before each request.
        /// </summary>
        private int _currentRowlabel = 0;
        private int _CurrentRowLabel { get { return _currentRowlabel; } set { _currentRowlabel = value; } }
        /// <summary>
        /// Guards against overlapping fetches: a call made while one is running returns at once
        /// without fetching.
        /// </summary>
        private bool _isLabelBusy = false;
        private bool _IsLabelBusy { get { return _isLabelBusy; } set { _isLabelBusy = value; } }
        /// <summary>
        /// Tells the load-on-demand handler whether to fetch another page; it is false while a
        /// fetch runs and after an empty page.
        /// </summary>
        private bool _isLoadOnDemandLabel = true;
        private bool _IsLoadOnDemandLabel { get { return _isLoadOnDemandLabel; } set { _isLoadOnDemandLabel = value; } }
        private int _lblType;
        ObservableCollection<LabelModel> LabelCollection { get; set; }
        List<LabelModel> LabelList { get; set; }
        /// <summary>
        /// Every keystroke swaps in a new source and cancels the old one, so only the last pending
        /// delay can finish.
        /// </summary>
        private CancellationTokenSource throttleCts = new CancellationTokenSource();
        #endregion
        #region Public Variables
        private LabelModel _selectedLabel = new LabelModel();
        /// <summary>
        /// Assigning a value also refreshes the display through ShowLabel.
        /// </summary>
        public LabelModel SelectedLabel
        {
            get
            {
                return _selectedLabel;
            }
            set
            {
                _selectedLabel = value;
                ShowLabel(_selectedLabel);
            }
        }

        #endregion
        /// <summary>
        /// The label type is kept as an int and sent as "LabelType" in every page request.
        /// </summary>
        public LabelPopupView(LabelType lblType)
        {
            InitializeComponent();
            _lblType = (int)lblType;
            LabelCollection = new ObservableCollection<LabelModel>();
        }
        public LabelPopupView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Debounce example: typing "a" then "b" quickly starts a 1500 ms delay for "a". The
        /// keystroke "b" cancels that delay, and the resulting cancellation is swallowed by the
        /// empty catch. Only the delay for "b" completes and runs GetTaskLabels.
        /// </summary>
        private async void SearchBar_LabelTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            if (string.IsNullOrWhiteSpace(text))
            {
                text = string.Empty;
            }
            LabelName = text;
            _CurrentRowLabel = 0;
            try
            {
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                // The token is read after the swap, so it belongs to this keystroke. The
                // continuation runs on the UI context because GetTaskLabels touches controls.
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token).ContinueWith(async delegate
                {
                    await GetTaskLabels();
                },
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
            }


        }
        /// <summary>
        /// Page 1 results replace the collection and later pages are appended. An empty page stops
        /// further on-demand loading and shows NoLabelStk if the list holds nothing.
        /// </summary>
        public async Task GetTaskLabels()
        {
            if (_IsLabelBusy)
                return;
            _IsLabelBusy = true;
            try
            {
                TelerikLabelList.IsEnabled = false;
                _IsLoadOnDemandLabel = false;
                LabelBusyIndicator.IsBusy = true;
                var param = new Dictionary<string, string>();
                param.Add("currentMenu", "Label");
                JObject paramData = new JObject();
                // Starting from 0, this requests page 1 and leaves the counter at 1.
                paramData.Add("pageNumber", ++_CurrentRowLabel);
                paramData.Add("pageSize", 10);
                paramData.Add("Filter", LabelName.Trim());
                paramData.Add("LabelType", _lblType);
                JObject jObjResult = JObject.Parse(await HttpGlobalFunction.HttpPostSharedApi("api", "Label", "GetLabelsByType", paramData, true));
                // If the response has no "data", nothing is updated and load-on-demand stays
                // disabled from the earlier step.
                if (jObjResult["data"] != null)
                {
                    LabelList = JsonConvert.DeserializeObject<List<LabelModel>>(jObjResult["data"].ToString());
                    if (LabelList.Count == 0)
                    {
                        _IsLoadOnDemandLabel = false;
                        // An empty first page means nothing matches the filter, so stale results
                        // are cleared.
                        if (_CurrentRowLabel == 1)
                            LabelCollection.Clear();
                        if (LabelCollection.Count == 0)
                        {
                            NoLabelStk.IsVisible = true;
                        }
                    }
                    else
                    {
                        _IsLoadOnDemandLabel = true;
                        NoLabelStk.IsVisible = false;
                        if (_CurrentRowLabel == 1)
                            LabelCollection.Clear();
                        LabelCollection.AddRange(LabelList);
                        TelerikLabelList.ItemsSource = LabelCollection;
                    }
                }
            }
            catch
            {
                // On failure the counter returns to 0, so the next fetch starts again at page 1.
                TelerikLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;
                _CurrentRowLabel = 0;
            }
            finally
            {
                TelerikLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;

                // Released in finally, so a failed request does not block later fetches.
                _IsLabelBusy = false;
            }
        }


        /// <summary>
        /// Closes the popup first; the assignment then updates the display through the
        /// SelectedLabel setter.
        /// </summary>
        private void LabelListView_ItemTapped(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            LabelModel selectedItem = e.Item as LabelModel;
            CloseLocationPopup();

            SelectedLabel = selectedItem;
        }
        #region Common Method
        private void CloseLocationPopup()
        {
            LabelPopup.IsOpen = false;
        }
        #endregion
        /// <summary>
        /// Visibility changes only for a label with a name; any other label leaves the display
        /// untouched.
        /// </summary>
        private void ShowLabel(LabelModel labelObj)
        {
            if (!string.IsNullOrEmpty(labelObj.LabelName))
            {
                SelectLbl.IsVisible = false;
                SelectedAttendanceLbl.Text = labelObj.LabelName;
                LabelFrame.IsVisible = true;
            }
        }
        /// <summary>
        /// Skipped after an empty page or while a fetch is in progress.
        /// </summary>
        private async void LabelListView_LoadOnDemand(object sender, EventArgs e)
        {
            if (_IsLoadOnDemandLabel)
            {
                await GetTaskLabels();
            }
        }

        /// <summary>
        /// Visibility is set here directly because ShowLabel changes it only for a label that has a
        /// name.
        /// </summary>
        private void RemoveLabel_Tapped(object sender, EventArgs e)
        {
            try
            {
                LabelFrame.IsVisible = false;
                SelectLbl.IsVisible = true;
                SelectedLabel = new LabelModel();
            }
            catch (Exception)
            {

            }
        }

        private void LabelTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            LabelPopup.IsOpen = true;
        }

        /// <summary>
        /// Opens the same popup as a tap, but is triggered when the control gains focus.
        /// </summary>
        private void ShowLabelPopup(object sender, FocusEventArgs e)
        {
            LabelPopup.IsOpen = true;
        }
    }
}
