// Stand-in for Xam.Plugins.Messaging: the app only fetches the e-mail messenger and sends through
// Xamarin.Essentials' Email, so the messenger has nothing to do here.
namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new Messaging();
    }

    public interface IMessaging
    {
        IEmailTask EmailMessenger { get; }
    }

    public interface IEmailTask
    {
    }

    class Messaging : IMessaging, IEmailTask
    {
        public IEmailTask EmailMessenger => this;
    }
}
