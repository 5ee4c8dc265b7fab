/*
 * Hides the scroll bars of Xamarin.Forms ScrollView elements on Android, in the same way as
 * ScrollViewControl but without tracking scroll offsets. Once an element is attached, each of its
 * property changes turns off the bars on the native scroll view and on its first child view.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ScrollView), typeof(IxtaRa.Renderers.ScrollViewExRenderer))]
namespace IxtaRa.Renderers
{
    public class ScrollViewExRenderer : ScrollViewRenderer
    {
        public ScrollViewExRenderer(Android.Content.Context context) : base(context) { }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            try
            {
                base.OnElementChanged(e);

                // A renderer moved from one element to another attaches no handler to the new one.
                if (e.OldElement != null || Element == null)
                {

                    return;
                }

                e.NewElement.PropertyChanged += OnElementPropertyChanged;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Any exception is swallowed, which leaves the bars as they were.
        /// </summary>
        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                HorizontalScrollBarEnabled = false;
                VerticalScrollBarEnabled = false;

                if (ChildCount <= 0)
                {
                    return;
                }
                GetChildAt(0).HorizontalScrollBarEnabled = false;
                GetChildAt(0).VerticalScrollBarEnabled = false;
            }
            catch (Exception)
            {
            }
        }

    }
}
