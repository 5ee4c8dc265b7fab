// Stand-in for SegmentedControl.FormsPlugin's Android part: the Android head imports the
// namespace; nothing in it is called.
namespace SegmentedControl.FormsPlugin.Android { internal static class NamespaceMarker { } }
