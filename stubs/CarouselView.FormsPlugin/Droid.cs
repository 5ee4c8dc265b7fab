// Stand-in for CarouselView.FormsPlugin's Android part: the Android head imports the namespace;
// nothing in it is called.
namespace CarouselView.FormsPlugin.Droid { internal static class NamespaceMarker { } }
