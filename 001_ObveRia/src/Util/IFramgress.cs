using Acr.UserDialogs;

namespace ObveRia.Util
{
    /// <summary>
    /// The loading indicator shown while a list reloads.
    /// </summary>
    public static class IFramgress
    {
        public static void LoadingBar(bool show)
        {
            if (show)
                UserDialogs.Instance.ShowLoading();
            else
                UserDialogs.Instance.HideLoading();
        }
    }
}
