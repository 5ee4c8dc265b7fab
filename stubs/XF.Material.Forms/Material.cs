// Stand-in for XF.Material (assembly XF.Material.Forms): Material.Init/GetResource, the alert
// and confirm of MaterialDialog.Instance and the alert dialog configuration, written from the
// app's callers. Nothing is drawn: what a dialog shows is written to the host log; an alert
// completes as if acknowledged; a confirm takes the user's answer from HostUser.UserAnswers (a
// bool; none queued = the user backs out = null). XF.Material.Droid.Material.Init (Android) is in
// Material.Android.cs.
using System;
using System.Threading.Tasks;
using HostUser;
using Xamarin.Forms;

namespace XF.Material.Forms
{
    public static class Material
    {
        /// <summary>The application whose resources GetResource reads.</summary>
        public static void Init(Application app) => application = app;

        static Application application;

        /// <summary>The resource of that key in the application's resources; when there is none,
        /// an empty T (for a font, OnPlatform with no value: the platform's default font).</summary>
        public static T GetResource<T>(string key) where T : new()
        {
            var app = application ?? Application.Current;
            if (app != null && app.Resources.TryGetValue(key, out var value) && value is T found)
                return found;
            return new T();
        }
    }
}

namespace XF.Material.Forms.Models
{
    // Stand-in: named by a `using static`; nothing in it is called.
    public static class MaterialSnackbarResult { }
}

namespace XF.Material.Forms.UI.Dialogs.Configurations
{
    public interface IMaterialAlertDialogConfiguration { }

    /// <summary>Only drawn: the values are held.</summary>
    public class MaterialAlertDialogConfiguration : IMaterialAlertDialogConfiguration
    {
        public Color BackgroundColor { get; set; }
        public bool ButtonAllCaps { get; set; }
        public string ButtonFontFamily { get; set; }
        public float CornerRadius { get; set; }
        public string MessageFontFamily { get; set; }
        public Color MessageTextColor { get; set; }
        public Color TintColor { get; set; }
        public string TitleFontFamily { get; set; }
        public Color TitleTextColor { get; set; }
    }
}

namespace XF.Material.Forms.UI.Dialogs
{
    public class MaterialDialog
    {
        public static MaterialDialog Instance { get; } = new MaterialDialog();

        MaterialDialog() { }

        /// <summary>Shows an alert; completes (true) when acknowledged. The app names the button
        /// text in several ways and the configuration as configuration or config: each of those
        /// names is a parameter here, and the first given is shown. The configuration only draws;
        /// the app passes it as the configuration, an object or dynamic, so any object is taken.</summary>
        public Task<bool> AlertAsync(string message, string title = null, string acknowledgementText = null,
            object configuration = null, string acknowledgementButtonText = null,
            string confirmingText = null, string okButtonText = null, string acceptButtonText = null,
            string okText = null, object config = null)
        {
            var button = acknowledgementText ?? acknowledgementButtonText ?? confirmingText ?? okButtonText ?? acceptButtonText ?? okText ?? "Ok";
            HostLog.Write("alert", $"{Title(title)}{message} [{button}]");
            return Task.FromResult(true);
        }

        /// <summary>Asks the user; true = confirmed, false = dismissed with the dismissive button,
        /// null = backed out (no answer queued). Button texts may be named confirmingText /
        /// dismissiveText or okButtonText / cancelButtonText, the configuration configuration or
        /// config.</summary>
        public Task<bool?> ConfirmAsync(string message, string title = null, string confirmingText = null,
            string dismissiveText = null, object configuration = null,
            string okButtonText = null, string cancelButtonText = null, object config = null)
        {
            var ok = confirmingText ?? okButtonText ?? "Ok";
            var cancel = dismissiveText ?? cancelButtonText ?? "Cancel";
            bool? answer = UserAnswers.Take() is bool b ? b : null;
            HostLog.Write("confirm", $"{Title(title)}{message} [{ok} | {cancel}] -> {(answer == null ? "dismissed" : answer.Value ? ok : cancel)}");
            return Task.FromResult(answer);
        }

        static string Title(string title) => string.IsNullOrEmpty(title) ? "" : title + ": ";
    }
}

// Stand-in: namespaces the app imports; nothing in them is called.
namespace XF.Material.Forms.UI { internal static class NamespaceMarker { } }
namespace XF.Material.Forms.Controls { internal static class NamespaceMarker { } }
namespace XF.Material.Forms.Controls.Dialogs { internal static class NamespaceMarker { } }
namespace XF.Material.Forms.Resources { internal static class NamespaceMarker { } }
namespace XF.Material.Forms.Resources.Typography { internal static class NamespaceMarker { } }
