// Stand-in for Xamarin.Forms.RootCheck: the phone is not rooted.
namespace Xamarin.Forms.RootCheck
{
    public static class RootCheck
    {
        public static IRootCheck Current { get; } = new NotRooted();
    }

    public interface IRootCheck
    {
        bool IsDeviceRooted();
    }

    class NotRooted : IRootCheck
    {
        public bool IsDeviceRooted() => false;
    }
}
