// Stand-in for Rg.Plugins.Popup (PopupPage, its scale animation, PopupNavigation and the
// INavigation extensions), written from the app's callers. There is no screen: a pushed popup is
// kept on one stack, appears and disappears as a page does, and each push and pop is written to
// the host log. Rg.Plugins.Popup.Popup.Init (Android) is in Popup.Android.cs.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HostUser;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    /// <summary>What a PopupPage's Animation holds.</summary>
    public interface IPopupAnimation { }

    public interface IPopupNavigation
    {
        /// <summary>The popups shown, the first pushed first; the last is on top.</summary>
        IReadOnlyList<Pages.PopupPage> PopupStack { get; }
        Task PushAsync(Pages.PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Right, Bottom }
    public enum EasingType { SinIn, SinOut }
}

namespace Rg.Plugins.Popup.Events
{
    // Stand-in: the app imports this namespace; nothing in it is called.
    internal static class NamespaceMarker { }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>Only drawn: the values set in XAML are held.</summary>
    public class ScaleAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public EasingType EasingIn { get; set; }
        public EasingType EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public event EventHandler BackgroundClicked;

        /// <summary>The user taps outside the popup's content: BackgroundClicked is raised, and
        /// the popup is closed when CloseWhenBackgroundIsClicked.</summary>
        public async Task SendBackgroundClick()
        {
            HostLog.Write("popup", $"background tapped on {GetType().Name}");
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (CloseWhenBackgroundIsClicked)
                await ((PopupNavigationStack)PopupNavigation.Instance).RemoveAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationStack();

        public static Task PushAsync(PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);
    }

    internal sealed class PopupNavigationStack : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();
        readonly HashSet<PopupPage> parented = new HashSet<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (stack) return stack.ToArray(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            lock (stack)
            {
                if (stack.Contains(page)) throw new InvalidOperationException("The page is already in the popup stack.");
                stack.Add(page);
            }
            // Shown over the app's main page, so its dynamic resources come from the app as a page's
            // do and its Navigation pushes on the app's navigation.
            if (page.Parent == null && Application.Current != null)
            {
                page.Parent = (Element)Application.Current.MainPage ?? Application.Current;
                lock (parented) parented.Add(page);
            }
            HostLog.Write("popup", $"push {page.GetType().Name} ({Count} shown)");
            // On the platform while shown, as with its renderer on Android: its alerts reach the
            // screen; a popped popup's alerts do not.
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (stack) top = stack.Count > 0 ? stack[stack.Count - 1] : null;
            if (top == null)
            {
                HostLog.Write("popup", "pop: no popup is shown");
                return Task.CompletedTask;
            }
            return RemoveAsync(top);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            PopupPage[] all;
            lock (stack) all = stack.ToArray();
            for (int i = all.Length - 1; i >= 0; i--)
                await RemoveAsync(all[i]);
        }

        internal Task RemoveAsync(PopupPage page)
        {
            lock (stack)
                if (!stack.Remove(page)) return Task.CompletedTask;
            HostLog.Write("popup", $"pop {page.GetType().Name} ({Count} shown)");
            page.SendDisappearing();
            page.IsPlatformEnabled = false;
            bool wasParented;
            lock (parented) wasParented = parented.Remove(page);
            if (wasParented) page.Parent = null;
            return Task.CompletedTask;
        }

        int Count
        {
            get { lock (stack) return stack.Count; }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Pages;

    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true) =>
            PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) =>
            PopupNavigation.Instance.PopAsync(animate);

        public static Task PopAllPopupAsync(this INavigation navigation, bool animate = true) =>
            PopupNavigation.Instance.PopAllAsync(animate);
    }
}
