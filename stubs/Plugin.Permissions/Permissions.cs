// Stand-in for Plugin.Permissions: permissions are granted on the host. The Android hand-over of
// permission results (OnRequestPermissionsResult) comes with the Android head.
namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        LocationWhenInUse
    }

    public enum PermissionStatus
    {
        Granted
    }
}
