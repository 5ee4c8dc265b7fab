/*
 * Hides the scroll bars of every Xamarin.Forms ScrollView on Android and records its vertical
 * scroll offset. OnElementChanged hooks the element's PropertyChanged, and that handler turns off
 * the bars on the native view and its first child. OnScrollChanged stores each new top offset in
 * scaleY, and OnInterceptTouchEvent copies it into oldScaleY when a finger goes down, so the
 * fields hold the offset at touch start and the current one.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ScrollView), typeof(IxtaRa.Renderers.ScrollViewControl))]
namespace IxtaRa.Renderers
{
    public class ScrollViewControl : ScrollViewRenderer
    {
        /// <summary>
        /// Offset in pixels at the last touch Down, copied from scaleY.
        /// </summary>
        public double oldScaleY;
        public double scaleY;

        public ScrollViewControl(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            try
            {
                base.OnElementChanged(e);

                // Subscribes only when the renderer goes from no element to one, and any exception
                // in this method is swallowed.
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

        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                HorizontalScrollBarEnabled = false;
                VerticalScrollBarEnabled = false;

                // The content view may not exist yet, so the bars are switched off again on every
                // property change.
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

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    oldScaleY = scaleY;
                    break;
            }

            return base.OnInterceptTouchEvent(ev);
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            scaleY = t;
            base.OnScrollChanged(l, t, oldl, oldt);
        }
    }
}
