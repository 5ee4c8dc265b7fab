/*
 * Android implementation of ToastReal, registered with the Xamarin.Forms DependencyService, that
 * shows brief messages. It shows a short toast through the application context, or a short
 * snackbar on the current activity's content view with a background colour parsed from a string.
 */
using Android.Graphics;
using Android.Views;
using Android.Content;
using Android.Widget;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Droid.ToastRenderer))]
namespace ObveRia.Droid
{ 
    public  class ToastRenderer :ToastReal
    {
        public void Show(string Message)
        {
            Toast.MakeText(Android.App.Application.Context, Message, ToastLength.Short).Show();
        }

        public void ShowSnackbar(string message, string Color)
        {
            var view = CrossCurrentActivity.Current.Activity.FindViewById(Android.Resource.Id.Content);
            // This recolours only the snackbar's own view.
            var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(view, message, Google.Android.Material.Snackbar.Snackbar.LengthShort);
            // ParseColor throws on a colour string it cannot parse.
            snackbar.View.SetBackgroundColor(Android.Graphics.Color.ParseColor(Color));
            snackbar.Show();
           
        }
    }
}
