using Xamarin.Forms;

namespace ObveRia.Helpers
{
    /// <summary>
    /// IsBlackStatusBar, set on a page: its status bar shows dark text and icons.
    /// </summary>
    public static class StatusBarHelper
    {
        public static readonly BindableProperty IsBlackStatusBarProperty =
            BindableProperty.CreateAttached("IsBlackStatusBar", typeof(bool), typeof(StatusBarHelper), false);

        public static bool GetIsBlackStatusBar(BindableObject view) => (bool)view.GetValue(IsBlackStatusBarProperty);

        public static void SetIsBlackStatusBar(BindableObject view, bool value) => view.SetValue(IsBlackStatusBarProperty, value);
    }
}
