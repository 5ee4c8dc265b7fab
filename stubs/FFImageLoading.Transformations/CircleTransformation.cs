// Stand-in for FFImageLoading.Transformations (CircleTransformation), named in XAML. Nothing is
// drawn: a transformation holds no value the app reads.
namespace FFImageLoading.Transformations
{
    public class CircleTransformation
    {
    }
}
