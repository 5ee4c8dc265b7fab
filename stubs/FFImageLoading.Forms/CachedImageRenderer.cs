// Stand-in for FFImageLoading.Forms' Android renderer: Init sets up the image loader on a phone;
// here nothing is loaded or drawn.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}
