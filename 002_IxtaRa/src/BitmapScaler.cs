/*
 * Resizes a bitmap to a target width or height, scaling the other side by the same factor so its
 * proportions are kept.
 */
using Android.Graphics;
using Android.Views;
using Android.Content;
using Android.Widget;

public class BitmapScaler
{
    public static Bitmap scaleToFitWidth(Bitmap b, int width)
    {
       // For example, a 200x100 bitmap at width 50 gives a factor of 0.25 and a height of 25.
       float factor = width / (float) b.Width;
        return Bitmap.CreateScaledBitmap(b, width, (int) (b.Height *  factor), true);
    }

    public static Bitmap scaleToFitHeight(Bitmap b, int height)
    {
        float factor = height / (float) b.Height;
        return Bitmap.CreateScaledBitmap(b, (int) (b.Width * factor), height, true);
    }
}
