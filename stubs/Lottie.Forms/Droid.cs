// Stand-in for Lottie.Forms' Android part: the Android head imports the namespace; nothing in it
// is called.
namespace Lottie.Forms.Droid { internal static class NamespaceMarker { } }
