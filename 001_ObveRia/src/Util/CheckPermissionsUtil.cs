using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace ObveRia.Util
{
    public static class CheckPermissionsUtil
    {
        /// <summary>
        /// Asks for the permission when it is not granted yet and returns the status it ends with.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndAskPermission(Permission permission)
        {
            var status = await PermissionsImplementation.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
                status = (await PermissionsImplementation.Current.RequestPermissionsAsync(permission))[permission];
            return status;
        }
    }
}
