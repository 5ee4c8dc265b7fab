/*
 * Shows the user's claim requests by merging those returned by ClaimRequestListHelper.Get with
 * locally saved ones, keeping the newest entry for each NoStr. OnAppearing and pull-to-refresh
 * both rebuild RequestView.DataSource through LoadData. Refresh first pushes pending local
 * requests when a network is available, then reloads. Tapping a row hands its ActionTypeId to
 * LocationRequestBehavior, and selection marks the chosen request by NoStr. Adding a claim is
 * blocked while any request exists, and CreateRequestItemCell builds a row template bound to
 * ClaimRequestList properties.
 */
using Acr.UserDialogs;
using CrossFAB.Classes;
using CrossFAB.Controls;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Pages.Claim;
using ObveRia.Services.Claims;
using ObveRia.Services.FileStorage;
using ImageCircle.Forms.Plugin.Abstractions;
using Telerik.XamarinForms.DataControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Services.SyncOnline;
using ObveRia.SQLiteX;
using ObveRia.Helpers.Enums;
using ObveRia.Services.TimesheetFactories;
using ObveRia.Services.OnlineWebService;
using ObveRia.Constants;
using System.Diagnostics;
using ObveRia.Views.Config;
using ObveRia.Pages.Request.ClaimRequest;
using ObveRia.Services.ImageService;

namespace ObveRia.Pages.Request.ClaimRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmClaimRequests : ContentPage
    {
        LocationRequestDisplayList SelectedListItem;
        /// <summary>
        /// LoadData is async void and not awaited, so the announcement check below runs before the
        /// list has finished loading. The News indicator and the OnRequests or OffRequests message
        /// depend only on whether any announcement has ModuleKeyword "REQUEST" and ReadMark 0.
        /// </summary>
        protected override void OnAppearing()
        {
            LoadData();
            if (announcements.Any(a => a.ModuleKeyword == "REQUEST" && a.ReadMark == 0))
            {
                News.IsVisible = true;
                MessagingCenter.Send(this, MessageName.OnRequests);
            }
            else
            {
                News.IsVisible = false;
                MessagingCenter.Send(this, MessageName.OffRequests);
            }
        }
        /// <summary>
        /// e.Item must be a ClaimRequestList, and the map built from it must contain an
        /// "ActionTypeId" key, or the dictionary indexer throws. The work is posted to the main
        /// thread because ItemSelected receives this page and acts on the UI.
        /// </summary>
        private async void RequestView_ItemTap(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Dictionary<string, string> display = GeneralFunctions.GetClaimRequestFieldValueMap((ClaimRequestList)e.Item, GeneralSettings.Get());
                new LocationRequestBehavior().ItemSelected(e, display["ActionTypeId"], this);
            });
        }
        /// <summary>
        /// Only one claim may exist at a time. If either the fetched list or the local list has any
        /// entry, the user gets an alert and no navigation happens. GeneralSettings.Initialize runs
        /// before that check.
        /// </summary>
        private async void OnClickAddClaim(object sender, EventArgs e)
        {
            GeneralSettings.Initialize();
            bool hasItem = ClaimRequestListHelper.Get().Any() || ClaimRequestListHelper.GetLocal().Any();
            if (hasItem)
            {
                UserDialogs.Instance.Alert(localize["ThereAreExistingClaim"], null, localize["OK"]);
                return;
            }
            await Navigation.PushAsync(new frmNewClaimRequest(this));
        }
        /// <summary>
        /// The list is loaded once before syncing so current data shows. A sync is attempted only
        /// when some local request IsPending and the network flag is set. The list is reloaded at
        /// the end so synced results replace the earlier view.
        /// </summary>
        private async void RefreshView1_Refreshing(object sender, EventArgs e)
        {
            // The network state is read once here, so a change during the refresh is not seen by
            // the check below.
            bool internet = ((App)Application.Current).HasNetwork;
            LoadData();
            if (ClaimRequestListHelper.GetLocal().Any(r => r.IsPending))
            {
                if (internet)
                {
                    ClaimRequestListHelper.MessageAllLocalRequests();
                    try
                    {
                        defaultLoader.IsBusy = true;
                        // The one-second pause lets the busy indicator show before the sync
                        // starts.
                        await Task.Delay(1000);

                        await ClaimRequestListHelper.SyncLocalRequests();

                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        // A failed sync only alerts the user. The pending local requests stay as
                        // they were and still show after the reload below.
                        UserDialogs.Instance.Alert(localize["ClaimRequestSyncionFail"], null, localize["OK"]);
                        defaultLoader.IsBusy = false;
                    }
                    finally
                    {
                        defaultLoader.IsBusy = false;
                    }
                }
                else
                {
                    UserDialogs.Instance.Alert(localize["OfflineModeWarning"], localize["AlertTitle"], localize["OK"]);
                }
            }
            // Clears the pull-to-refresh spinner. This runs whether or not a sync was attempted.
            RequestView.IsRefreshing = false;
            LoadData();
        }

        /// <summary>
        /// Rebuilds the list shown by RequestView. Exceptions are written only to debug output, and
        /// the busy indicator is always cleared in finally.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                defaultLoader.IsBusy = true;
                await Task.Delay(500);

                var requestList = ClaimRequestListHelper.Get();
                var localList = ClaimRequestListHelper.GetLocal();
                // A local copy replaces the fetched entry with the same NoStr. FirstOrDefault
                // finds at most one match, so only one fetched duplicate is removed per local
                // item.
                foreach (var local in localList)
                {
                    var req = requestList.FirstOrDefault(p => p.NoStr == local.NoStr);
                    if (req != null)
                    {
                        requestList.Remove(req);
                    }
                }

                // Example: fetched A (1 Jan) and B, local A (3 Jan). The fetched A is removed, so
                // the list becomes B plus A (3 Jan).
                requestList.AddRange(localList);
                var dataList = new ObservableCollection<ClaimRequestList>(requestList.OrderByDescending(t => t.ClaimDate));
                // After the descending date sort, taking the first item of each NoStr group keeps
                // the newest-dated entry. Sorting is stable, so if two entries share a NoStr and
                // date, the one earlier in the list wins.
                var grouped = dataList.GroupBy(t => t.NoStr).Select(g => g.First());
                RequestView.DataSource = new ObservableCollection<object>(grouped);
                // Detaching before attaching keeps exactly one handler, even though LoadData runs
                // on every appearance and refresh.
                RequestView.SelectionChanged -= RequestView_SelectionChanged;
                RequestView.SelectionChanged += RequestView_SelectionChanged;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                defaultLoader.IsBusy = false;
            }
        }
        /// <summary>
        /// Only the first added item is used, and a change that adds nothing, such as a
        /// deselection, leaves all flags as they were. Every row with the chosen NoStr gets
        /// IsSelected true and every other row gets false. Because LoadData leaves one row per
        /// NoStr, a single row ends up selected.
        /// </summary>
        private void RequestView_SelectionChanged(object sender, Telerik.XamarinForms.DataControls.ListView.ListViewSelectionChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (e.AddedItems.Count > 0)
                {
                    string noStr = ((ClaimRequestList)e.AddedItems[0]).NoStr;

                    // The cast assumes DataSource is still the ObservableCollection<object> set by
                    // LoadData.
                    ObservableCollection<object> requestview = (ObservableCollection<object>)RequestView.DataSource;

                    foreach (var item in requestview)
                    {
                        if (((ClaimRequestList)item).NoStr == noStr)
                        {
                            ((ClaimRequestList)item).IsSelected = true;
                            foreach (ClaimRequestList request in requestview)
                            {
                                if (request.NoStr != ((ClaimRequestList)item).NoStr)
                                {
                                    request.IsSelected = false;
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Builds a two-row grid: an 80-unit row for the request details and an auto-sized row for
        /// the separator line. Colours set with SetDynamicResource follow later changes to those
        /// resources.
        /// </summary>
        private Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell CreateRequestItemCell()
        {
            var grid = new Grid();
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // On iOS only, a "GridBGColor" resource is looked up in the page's resources first,
            // then the application's. If the value is not a Style, the as cast sets grid.Style to
            // null.
            if (Device.RuntimePlatform == Device.iOS)
            {
                object gridStyle;
                if (Resources.TryGetValue("GridBGColor", out gridStyle) || Application.Current.Resources.TryGetValue("GridBGColor", out gridStyle))
                {
                    grid.Style = gridStyle as Style;
                }
            }

            var content = new StackLayout
            {
                Padding = new Thickness(20, 10, 20, 10),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(content, 0);
            content.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var layoutOuter = new StackLayout
            {
                StyleId = "layout_outer",
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            layoutOuter.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var statusLayout = new StackLayout { HorizontalOptions = LayoutOptions.Start };
            var statusBox = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 10
            };
            // A 10-unit-wide bar whose colour is bound to StatusDisplayColor marks each request's
            // status at the left edge.
            statusBox.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
            statusLayout.Children.Add(statusBox);
            layoutOuter.Children.Add(statusLayout);

            var details = new StackLayout
            {
                Padding = new Thickness(8, 8, 5, 8),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 1
            };

            var typeLabel = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
            typeLabel.SetBinding(Label.TextProperty, "RequestTypeName");
            typeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            details.Children.Add(typeLabel);

            var nameLabel = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
            nameLabel.SetBinding(Label.TextProperty, "DisplayLabelName");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            details.Children.Add(nameLabel);

            var dateLabel = new Label { FontSize = 12, VerticalOptions = LayoutOptions.Center };
            // Renders ClaimDate as, for example, " 05-Mar-2024" with a leading space. Its colour
            // comes from LeaderApproveColor rather than a theme resource.
            dateLabel.SetBinding(Label.TextProperty, "ClaimDate", stringFormat: " {0:dd-MMM-yyyy}");
            dateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");
            details.Children.Add(dateLabel);

            layoutOuter.Children.Add(details);
            content.Children.Add(layoutOuter);
            grid.Children.Add(content);

            // A 0.5-unit line with a 10-unit top margin, placed in the auto-sized second row,
            // separates consecutive rows.
            var separator = new BoxView
            {
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 0.5
            };
            Grid.SetRow(separator, 1);
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            grid.Children.Add(separator);

            return new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell { View = grid };
        }
    }
}
