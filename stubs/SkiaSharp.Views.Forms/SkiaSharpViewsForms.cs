// Stand-in for SkiaSharp.Views.Forms: the app imports the namespace SkiaSharp.Views.Forms and calls
// nothing in it (its drawing uses the SkiaSharp package itself, which is served).
namespace SkiaSharp.Views.Forms
{
    internal static class NamespaceMarker { }
}
