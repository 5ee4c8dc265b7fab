// Stand-in for Acr.UserDialogs (UserDialogs.Instance: alerts, a confirm, toasts, the loading
// overlay), written from the app's callers. Nothing is drawn: what a dialog shows is written to
// the host log; an alert completes as if acknowledged; a confirm takes the user's answer from
// HostUser.UserAnswers (a bool; none queued = the user backs out = false). UserDialogs.Init
// (Android) keeps nothing: there is no screen to show the dialogs on.
using System;
using System.Threading;
using System.Threading.Tasks;
using HostUser;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }

    public class AlertConfig
    {
        public string Message { get; set; }
        public string OkText { get; set; }
        /// <summary>Run when the user acknowledges the alert.</summary>
        public Action OnAction { get; set; }
    }

    public interface IUserDialogs
    {
        /// <summary>True while the loading overlay is shown.</summary>
        bool IsShowing { get; }
        /// <summary>Shows an alert, acknowledged at once; disposing the result closes nothing more.</summary>
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        /// <summary>The same alert, for callers that name the button text acceptText.</summary>
        Task AlertAsync(string message, string title, string acceptText);
        Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        void Toast(string title);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        /// <summary>Shows the loading overlay (when show) until the result is disposed.</summary>
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }

    /// <summary>The loading overlay that Loading showed.</summary>
    public interface IProgressDialog : IDisposable
    {
        void Hide();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new HostUserDialogs();

        public static void Init(Android.App.Activity activity) { }
    }

    internal sealed class HostUserDialogs : IUserDialogs
    {
        int loading;

        public bool IsShowing => Volatile.Read(ref loading) > 0;

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            HostLog.Write("alert", Text(title, message, okText));
            return new Closed();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task AlertAsync(string message, string title, string acceptText) =>
            AlertAsync(message, title, acceptText, null);

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
        {
            Alert(config.Message, null, config.OkText);
            config.OnAction?.Invoke();
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var answer = UserAnswers.Take<bool>();
            HostLog.Write("confirm", $"{Text(title, message, okText, cancelText)} -> {(answer ? okText ?? "OK" : cancelText ?? "Cancel")}");
            return Task.FromResult(answer);
        }

        public void Toast(string title) => HostLog.Write("toast", title);

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            Interlocked.Exchange(ref loading, 1);
            HostLog.Write("loading", title ?? "");
        }

        public void HideLoading()
        {
            if (Interlocked.Exchange(ref loading, 0) > 0)
                HostLog.Write("loading", "hidden");
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            if (show) ShowLoading(title, maskType);
            return new LoadingOverlay(this);
        }

        sealed class LoadingOverlay : IProgressDialog
        {
            readonly HostUserDialogs owner;
            public LoadingOverlay(HostUserDialogs owner) => this.owner = owner;
            public void Hide() => owner.HideLoading();
            public void Dispose() => owner.HideLoading();
        }

        sealed class Closed : IDisposable
        {
            public void Dispose() { }
        }

        static string Text(string title, string message, params string[] buttons) =>
            $"{(string.IsNullOrEmpty(title) ? "" : title + ": ")}{message} [{string.Join(" | ", Array.FindAll(buttons, b => b != null))}]";
    }
}
