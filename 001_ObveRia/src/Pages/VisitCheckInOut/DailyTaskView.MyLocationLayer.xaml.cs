/*
 * Switches on the map's own-location display for the daily task view.
 */
using Acr.UserDialogs;
using ObveRia.Util;
using ObveRia.Util.MapUtil;
using Mapsui.Utilities;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
	public partial class DailyTaskView : ContentView
	{
		/// <summary>
		/// Takes no input and only sets two flags on the MapSui control.
		/// </summary>
		private void EnableMyLocationLayer()
		{
			// Sets both the location layer's flag and the map's own flag to true.
			MapSui.MyLocationLayer.Enabled = true;
			MapSui.MyLocationEnabled = true;
		}
	}
}
