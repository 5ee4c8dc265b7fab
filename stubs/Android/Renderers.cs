// Stand-in for the Xamarin.Forms.Platform.Android renderer base classes the head derives from
// (ScrollView, DatePicker, TimePicker, Picker, AppCompat NavigationPage) and its ResourceManager.
// A renderer holds its element and native control and raises OnElementChanged and
// OnElementPropertyChanged as the element changes; Platform makes the renderer registered for an
// element's type when the element shows. Nothing is drawn.
using System;
using System.ComponentModel;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Platform.Show looks up the renderer registered for an element. It builds that renderer with
    /// the application context when a Context constructor exists, otherwise with no arguments. The
    /// renderer is kept in an attached property so it is made once, then handed the element through
    /// SetElement. ViewRenderer.SetElement moves the PropertyChanged subscription from the old
    /// element to the new one before raising OnElementChanged.
    /// </summary>
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public static class ResourceManager
    {
        /// <summary>The app's drawable of that name (without extension).</summary>
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(global::Android.Content.Res.Resources resource, string name)
        {
            var id = global::Android.Content.Res.Resources.FindId("drawable", System.IO.Path.GetFileNameWithoutExtension(name));
            return id == 0 ? null : resource.GetDrawable(id);
        }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        /// <summary>As the platform does for each element it shows: the element is on the platform,
        /// and the renderer registered for its type (ExportRenderer) is made once and given it.</summary>
        internal static void Show(VisualElement element)
        {
            element.IsPlatformEnabled = true;
            var type = Internals.Registrar.Registered.GetHandlerTypeForObject(element);
            if (GetRenderer(element) != null || type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) return;
            var renderer = (IVisualElementRenderer)(type.GetConstructor(new[] { typeof(AContext) }) != null
                ? Activator.CreateInstance(type, global::Android.App.Application.Context) : Activator.CreateInstance(type));
            element.SetValue(RendererProperty, renderer);
            renderer.SetElement(element);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TView : VisualElement where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context) { }

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TView)element);

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control) => Control = control;

        /// <summary>The platform's side: gives the renderer its element.</summary>
        public void SetElement(TView element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class EditTextRenderer<TView> : ViewRenderer<TView, global::Android.Widget.EditText> where TView : VisualElement
    {
        protected EditTextRenderer(AContext context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.EditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class DatePickerRenderer : EditTextRenderer<DatePicker>
    {
        public DatePickerRenderer(AContext context) : base(context) { }
    }

    public class TimePickerRenderer : EditTextRenderer<TimePicker>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use TimePickerRenderer(Context) instead.")]
        public TimePickerRenderer() : base(Forms.Context) { }
    }

    public class PickerRenderer : EditTextRenderer<Picker>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use PickerRenderer(Context) instead.")]
        public PickerRenderer() : base(Forms.Context) { }
    }

    public class ScrollViewRenderer : global::AndroidX.Core.Widget.NestedScrollView, IVisualElementRenderer
    {
        public ScrollViewRenderer(AContext context) : base(context) { }

        public VisualElement Element { get; private set; }

        /// <summary>The platform's side: gives the renderer its element.</summary>
        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class NavigationPageRenderer : ViewRenderer<NavigationPage, global::Android.Views.View>
    {
        public NavigationPageRenderer(AContext context) : base(context) { }

        /// <summary>
        /// Nothing here calls this, whereas the AppCompat NavigationPageRenderer calls it for
        /// animated pushes and pops.
        /// </summary>
        protected virtual void SetupPageTransition(global::AndroidX.Fragment.App.FragmentTransaction transaction, bool isPush) { }
    }
}

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer for an element type (Registrar reads it at Forms.Init).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}
