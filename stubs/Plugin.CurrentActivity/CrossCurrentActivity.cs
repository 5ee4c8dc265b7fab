// Stand-in for Plugin.CurrentActivity: holds the activity the app hands it (MainActivity sets it
// on create, start and resume) for the head's services to read.
using Android.App;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityHolder();

        sealed class CurrentActivityHolder : ICurrentActivity
        {
            public Activity Activity { get; set; }
        }
    }
}
