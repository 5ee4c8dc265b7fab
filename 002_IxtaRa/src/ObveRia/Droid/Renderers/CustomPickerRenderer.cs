/*
 * Android renderer that restyles CustomPicker controls that carry an image. Once both the native
 * control and the element are present and Image is non-empty, the control gets a light background
 * colour, 14-unit text and a layered background. That background is a white shape under the
 * picker's image, which is looked up through ResourceManager, shrunk to 20x20 and aligned right.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using ObveRia.Droid.Renderers;
using ObveRia.Util;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(CustomPickerRenderer))]
namespace ObveRia.Droid.Renderers
{
    public class CustomPickerRenderer : PickerRenderer
    {
        CustomPicker element;

        public CustomPickerRenderer( ) : base()
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // The cast relies on the export attribute routing only CustomPicker elements to this
            // renderer.
            element = (CustomPicker)base.Element;


            if (this.Control != null && this.Element != null)
            {
                // Without an image, the picker keeps its default look.
                if(!String.IsNullOrEmpty(element.Image))
                {
                    //change background color
                    Control.SetBackgroundColor(Android.Graphics.Color.ParseColor("#F8F4FD"));
                    // change text font size
                    Control.TextSize = 14;
                    //changing the background
                    Control.Background = AddPickerStyles(element.Image);
                }               
            }
        }

        public LayerDrawable AddPickerStyles(string imagePath)
        {          

            ShapeDrawable border = new ShapeDrawable();
            border.Paint.Color = Android.Graphics.Color.White;
            LayerDrawable layerDrawable = new LayerDrawable(new Drawable[] { border, GetDrawable(imagePath) });
            // A zero inset on every side of layer 0 makes the white shape fill the whole bounds
            // behind the icon.
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);
            return layerDrawable;
        }

        BitmapDrawable GetDrawable(string imagePath)
        {
            // The cast throws if the resource does not resolve to a BitmapDrawable.
            Bitmap IconBitmap = ((BitmapDrawable)ResourceManager.GetDrawable(Resources, imagePath)).Bitmap;
            return new BitmapDrawable(Resources,
                        Bitmap.CreateScaledBitmap(IconBitmap, 20, 20, true))
            { Gravity = GravityFlags.Right };
        }
    }
}
