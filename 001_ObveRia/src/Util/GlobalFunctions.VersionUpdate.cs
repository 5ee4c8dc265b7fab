using System;
using ObveRia.Pages.StatusPopUp;
using Rg.Plugins.Popup.Services;

namespace ObveRia.Util
{
    public static partial class GlobalFunctions
    {
        /// <summary>
        /// Offers the store update once (App.UpdateStatus) when the start found a newer version.
        /// </summary>
        public static async void VersionUpdate()
        {
            try
            {
                if (App._IsUpDateAvailable && !App.UpdateStatus)
                {
                    App.UpdateStatus = true;
                    await PopupNavigation.Instance.PushAsync(new VersionUpdatePopPage());
                }
            }
            catch (Exception ex)
            {
                ex.SendToAppCenter();
            }
        }
    }
}
