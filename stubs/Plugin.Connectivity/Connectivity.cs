// Stand-in for Xam.Plugin.Connectivity: the phone is online.
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new Connectivity();
    }

    class Connectivity : IConnectivity
    {
        /// <summary>
        /// Always true here; the plugin reports the actual network state.
        /// </summary>
        public bool IsConnected => true;
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}
