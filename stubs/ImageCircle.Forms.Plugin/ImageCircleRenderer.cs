// Stand-in for ImageCircle.Forms.Plugin's Android renderer: Init keeps the renderer linked on a
// phone; here there is nothing to draw.
namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        public static void Init() { }
    }
}
