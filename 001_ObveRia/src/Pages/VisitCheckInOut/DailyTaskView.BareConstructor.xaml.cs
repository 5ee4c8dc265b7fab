/*
 * Gives the content view a parameterless constructor that builds its elements from the view's XAML
 * markup, which the attribute compiles ahead of time.
 */
using Acr.UserDialogs;
using ObveRia.BindingModels;
using ObveRia.BindingModels.CheckInOut;
using ObveRia.BindingModels.DailyTask;
using ObveRia.Common.Utilities;
using ObveRia.CrossPlatform;
using ObveRia.DependencyServices;
using ObveRia.DependencyServices.ScheduledNotifications;
using ObveRia.Enums;
using ObveRia.Helpers;
using ObveRia.Models.CheckInOut;
using ObveRia.Pages.CheckInOut;
using ObveRia.Pages.DateAndTasks;
using ObveRia.Pages.Stock;
using ObveRia.Pages.Surveys;
using ObveRia.Pages.VisitsHistories;
using ObveRia.Resources;
using ObveRia.Services;
using ObveRia.StateCollections;
using ObveRia.Utilities;
using Plugin.Messaging;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyTaskView : ContentView
    {
        /// <summary>
        /// Takes no arguments, so the view can be created from markup or code without supplying
        /// anything.
        /// </summary>
        public DailyTaskView()
        {
            // Must run first in construction, because until it does the elements named in the
            // markup are not created and their fields are null.
            InitializeComponent();
        }
    }
}
