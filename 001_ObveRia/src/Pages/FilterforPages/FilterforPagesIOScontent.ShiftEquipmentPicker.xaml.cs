/*
 * Hosts a filter screen's content and connects its events to the FilterforPagesVM set as
 * BindingContext. Scrolling pulls the scroll view up by a fixed margin past a threshold, a cell
 * tap sets the view model's equipment navigation flag, and a popup selection can call
 * NaviTab3_Click. The handlers cast BindingContext directly, so it must be a FilterforPagesVM
 * before any of them fire.
 */
using System;
using ObveRia.Helpers.EventHandlers;
using ObveRia.ViewModels;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.DataControls.DataForm;
using Telerik.XamarinForms.Primitives;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using Device = Xamarin.Forms.Device;
using Rectangle = System.Drawing.Rectangle;
using SelectionChangedEventArgs = Telerik.XamarinForms.Primitives.SelectionChangedEventArgs;

namespace ObveRia.Pages.FilterforPages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FilterforPagesIOScontent : ContentView
  {
    #region Fields

    #endregion

    #region Properties

    public ScreenshotStreamHandler ScreenshotHandler
    {
      get => (ScreenshotStreamHandler)GetValue(ScreenshotHandlerProperty);
      set => SetValue(ScreenshotHandlerProperty, value);
    }
    /// <summary>
    /// Backs ScreenshotHandler so it can be bound from XAML; its default value is null.
    /// </summary>
    public static readonly BindableProperty ScreenshotHandlerProperty =
      BindableProperty.Create(
        nameof(ScreenshotHandler),
        typeof(ScreenshotStreamHandler),
        typeof(FilterforPagesIOScontent),
        default(ScreenshotStreamHandler));

    #endregion


    #region Constructors

    public FilterforPagesIOScontent()
    {
      InitializeComponent();
    }


    #endregion

    #region Methods
    private void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
    {
      // The direct cast throws InvalidCastException if this handler is attached to anything other
      // than a ScrollView.
      var sv = (ScrollView)sender;
      if (Device.RuntimePlatform.Equals(Device.iOS))
      {
        // Once ScrollY reaches 180, the view is pulled up by the same 180. For example, at ScrollY
        // 200 the top margin becomes -180. Scrolling back above it restores the top margin.
        if(sv.ScrollY >= 180) sv.Margin = new Thickness(13, -180, 13, 0);  
        else sv.Margin = new Thickness(sv.Margin.Left, 0, sv.Margin.Right, 0);
      }
      else
      {
        // On platforms other than iOS the threshold is 165. For example, at ScrollY 170 the margin
        // becomes (13, -165, 13, 0), and below 165 the top goes back to 0 while the current side
        // margins are kept.
        if (sv.ScrollY >= 165) sv.Margin = new Thickness(13, -165, 13, 0);
        else sv.Margin = new Thickness(sv.Margin.Left, 0, sv.Margin.Right, 0);
      }
    }
    #region Equi_select_List

    private void PersonEquiSelectListControl_OnCellTap(object sender, CellTapEventArgs e)
    {
      Analytics.TrackEvent("FilterforPagesIOScontent(PersonEquiSelectListControl_OnCellTap)");

      // Any non-null tap sets NavigateRightEquiment, whichever cell was tapped.
      if (e!=null)
      {
        ((FilterforPagesVM)BindingContext).NavigateRightEquiment = true;

      }
    }

    #endregion

    #region Common

    /// <summary>
    /// Static, so one value is shared by every instance of this view. Once set to true, later
    /// selections skip NaviTab3_Click.
    /// </summary>
    private static bool sama = false;
    private void OnPopupLayoutSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
      Analytics.TrackEvent("FilterforPagesIOScontent(OnPopupLayoutSelectionChanged)");

      if (sender != null && e?.Item != null)
      {
        // The call happens only for the person detail mode with MemPersonList loaded, and only
        // while sama is still false.
        if (((FilterforPagesVM)BindingContext).NavigateRightDetail == FilterforPagesVM.NavigateDetailEnmu.person
            && ((FilterforPagesVM)BindingContext).MemPersonList != null && 
            sama == false)
        {
          sama = true;
          NaviTab3_Click();

        }
      }
    }

    #endregion
    #endregion



  }
}
