// Stand-in for Plugin.CrossPlatformTintedImage's Android renderer: Init keeps the renderer linked
// on a phone; here there is nothing to draw.
namespace Plugin.CrossPlatformTintedImage.Android
{
    public static class TintedImageRenderer
    {
        public static void Init() { }
    }
}
