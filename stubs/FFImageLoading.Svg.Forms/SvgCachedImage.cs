// Stand-in for FFImageLoading.Svg.Forms (SvgCachedImage), written from the app's callers. Nothing
// is drawn: the image properties hold their values.
namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : FFImageLoading.Forms.CachedImage
    {
    }
}
