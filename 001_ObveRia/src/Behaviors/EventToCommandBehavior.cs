/*
 * Ties a named event of any VisualElement to an ICommand at run time through reflection. Setting
 * EventName, or attaching, runs Subscribe, which first removes any earlier handler and then adds a
 * delegate to OnEvent. OnAttachedTo records the element and follows its BindingContext changes.
 * OnDetachingFrom removes the handler while the element is still known.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObveRia.Behaviors
{
    /// <summary>
    /// Runs Command when the element raises the event named EventName. The parameter is
    /// CommandParameter, else the event arguments passed through EventArgsConverter when there is
    /// one. The behavior takes the element's BindingContext, so Command can be bound.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        /// <summary>
        /// Any change to EventName resubscribes at once; before attachment Subscribe returns early,
        /// because element is null.
        /// </summary>
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: (b, o, n) => ((EventToCommandBehavior)b).Subscribe());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// element is set only while attached; eventInfo and handler are kept as a pair so
        /// Unsubscribe removes exactly the delegate that was added.
        /// </summary>
        VisualElement element;
        EventInfo eventInfo;
        Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            element = bindable;
            BindingContext = bindable.BindingContext;
            // Later BindingContext changes on the element are copied over too, so bindings on
            // Command follow a new view model.
            bindable.BindingContextChanged += OnElementBindingContextChanged;
            Subscribe();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            // Must run before element is cleared, since Unsubscribe does nothing without the
            // element.
            Unsubscribe();
            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            element = null;
            base.OnDetachingFrom(bindable);
        }

        void OnElementBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = element?.BindingContext;
        }

        void Subscribe()
        {
            // Removing first means a changed EventName never leaves two handlers attached.
            Unsubscribe();
            if (element == null || string.IsNullOrEmpty(EventName))
                return;

            // An event name the element's type lacks throws ArgumentException, from the EventName
            // setter or from attaching.
            eventInfo = element.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: no event '{EventName}' on {element.GetType().Name}");
            // OnEvent takes (object, object), so one method can be bound to event handler types
            // whose parameters are reference types.
            handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent))
                .CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(element, handler);
        }

        void Unsubscribe()
        {
            if (eventInfo != null && handler != null && element != null)
                eventInfo.RemoveEventHandler(element, handler);
            eventInfo = null;
            handler = null;
        }

        void OnEvent(object sender, object eventArgs)
        {
            var command = Command;
            if (command == null)
                return;

            // Order of choice: a set CommandParameter wins even over the event arguments; else the
            // converter's output; else the raw arguments.
            var parameter = CommandParameter
                ?? (EventArgsConverter != null
                    ? EventArgsConverter.Convert(eventArgs, typeof(object), null, System.Globalization.CultureInfo.CurrentUICulture)
                    : eventArgs);
            // CanExecute is given the same parameter, so a command can refuse some events.
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
