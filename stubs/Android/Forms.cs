// Stand-in for Xamarin.Forms.Platform.Android (Forms.Init, FormsAppCompatActivity) on the Android
// stand-in: Forms.Init installs the platform services (the main looper, Device.Info, system
// styles, saved application properties); LoadApplication makes the app current and shows its
// pages. Nothing is drawn: the page shown, alerts and action sheets are written to stdout
// through HostUser.HostLog, and the user's answers come from HostUser.UserAnswers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static string[] flags = new string[0];

        public static bool IsInitialized { get; private set; }

        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static global::Android.Content.Context Context { get; private set; }

        public static void SetFlags(params string[] flags)
        {
            if (IsInitialized) return; // the flags are read once, by Init
            Forms.flags = Forms.flags.Concat(flags).Distinct().ToArray();
        }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            // The app's personal (documents) folder is its files folder in the app data, as on a phone.
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", global::Android.DeviceStore.Folder("files"));
            if (IsInitialized) return;
            if (Looper.MainLooper == null) Looper.StartMainLooper();
            Device.SetFlags(flags);
            // The idiom is always Phone in this stub, unlike Xamarin.Forms on Android, which sets
            // Tablet when the device's smallest screen width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            HostUser.PushMessages.Arrived += data => Firebase.Messaging.FirebaseMessagingService.Deliver(new Firebase.Messaging.RemoteMessage(data));
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        public static int ToolbarResource { get; set; }
        public static int TabLayoutResource { get; set; }

        Application application;
        Presenter presenter;
        bool started, stopped;

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized) throw new InvalidOperationException("Call Forms.Init() before LoadApplication()");
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            presenter?.Detach();
            presenter = new Presenter(application);
            if (started) application.SendStart();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (stopped) application?.SendResume();
            else if (!started) application?.SendStart();
            started = true;
            stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            stopped = true;
            application?.SendSleep();
        }

        protected override void OnDestroy()
        {
            presenter?.Detach();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() == true) return;
            base.OnBackPressed();
        }
    }

    /// <summary>Shows the app: writes the page on screen as it changes, gives it Appearing/Disappearing, and answers its dialogs.</summary>
    sealed class Presenter
    {
        readonly Application app;
        Page shown;
        bool refreshPosted;

        static Presenter current;

        public Presenter(Application app)
        {
            current?.Detach(); // one screen: the latest activity's app is the one shown
            current = this;
            this.app = app;
            app.PropertyChanged += OnAppPropertyChanged;
            app.ModalPushed += OnModal;
            app.ModalPopped += OnModal;
            app.DescendantAdded += OnDescendant;
            app.DescendantRemoved += OnDescendant;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Alert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => ActionSheet(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => Prompt(args));
            if (app.MainPage != null) { Watch(app.MainPage); Enable(app.MainPage); }
            Schedule();
        }

        /// <summary>As a renderer does for each element it draws: the element is on the platform now.</summary>
        static void Enable(Element element)
        {
            if (element is VisualElement visual) Platform.Show(visual);
            foreach (var child in ((IElementController)element).LogicalChildren) Enable(child);
        }

        public void Detach()
        {
            app.PropertyChanged -= OnAppPropertyChanged;
            app.ModalPushed -= OnModal;
            app.ModalPopped -= OnModal;
            app.DescendantAdded -= OnDescendant;
            app.DescendantRemoved -= OnDescendant;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }

        void OnAppPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage)) return;
            // As Android's platform does when it gets a new root page: the modal pages go with the old one.
            var modals = app.NavigationProxy;
            for (int n = modals.ModalStack.Count; n > 0; n--) modals.PopModalAsync(false);
            if (app.MainPage != null) { Watch(app.MainPage); Enable(app.MainPage); }
            Schedule();
        }

        void OnModal(object sender, EventArgs e)
        {
            if (e is ModalPushedEventArgs pushed) { Watch(pushed.Modal); Enable(pushed.Modal); }
            Schedule();
        }

        void OnDescendant(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement visual) Platform.Show(visual);
            if (e.Element is Page page) { Watch(page); Schedule(); }
        }

        void Watch(Page page)
        {
            page.PropertyChanged -= OnPagePropertyChanged;
            page.PropertyChanged += OnPagePropertyChanged;
        }

        void OnPagePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == "CurrentItem" || e.PropertyName == "CurrentState" || e.PropertyName == "Title") Schedule();
        }

        void Schedule()
        {
            if (refreshPosted) return;
            refreshPosted = true;
            Device.BeginInvokeOnMainThread(Refresh);
        }

        static Page Leaf(Page page)
        {
            // As the shell renderer does: the current tab's content page is made when it is shown.
            if (page is Shell shell && shell.CurrentPage == null && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                content.GetOrCreateContent();
            if (page is Shell shell1) return shell1.CurrentPage == null ? shell1 : Leaf(shell1.CurrentPage);
            if (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page) return Leaf(container.CurrentPage);
            return page;
        }

        void Refresh()
        {
            refreshPosted = false;
            var root = app.MainPage;
            var top = root?.Navigation.ModalStack.LastOrDefault() ?? root;
            var leaf = top == null ? null : Leaf(top);
            if (leaf == shown)
                return;
            var old = shown;
            shown = leaf;
            ((IPageController)old)?.SendDisappearing();
            if (leaf == null) { HostUser.HostLog.Write("page", "(none)"); return; }
            if (top != null && top != leaf) ((IPageController)top).SendAppearing();
            ((IPageController)leaf).SendAppearing();
            // As Android lays out its window: the root page, the modal on top and the page shown fill the screen.
            foreach (var page in new[] { root, top, leaf }) page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            var path = new List<string>();
            for (Element e = leaf; e != null && !(e is Application); e = e.Parent)
                if (e is Page p) path.Insert(0, p.GetType().Name);
            HostUser.HostLog.Write("page", string.Join(" > ", path) + (string.IsNullOrEmpty(leaf.Title) ? "" : $" \"{leaf.Title}\""));
        }

        static void Alert(AlertArguments args)
        {
            bool answer = false;
            if (args.Accept != null)
            {
                var given = HostUser.UserAnswers.Take();
                answer = given is bool b ? b : given is string s && s == args.Accept;
            }
            HostUser.HostLog.Write("alert", $"{args.Title}: {args.Message} [{args.Accept}/{args.Cancel}] -> {(answer ? args.Accept : args.Cancel)}");
            args.SetResult(answer);
        }

        static void ActionSheet(ActionSheetArguments args)
        {
            var answer = HostUser.UserAnswers.Take<string>() ?? args.Cancel;
            HostUser.HostLog.Write("action-sheet", $"{args.Title}: [{string.Join(", ", args.Buttons ?? new string[0])}] cancel={args.Cancel} destruction={args.Destruction} -> {answer}");
            args.SetResult(answer);
        }

        static void Prompt(PromptArguments args)
        {
            var answer = HostUser.UserAnswers.Take<string>();
            HostUser.HostLog.Write("prompt", $"{args.Title}: {args.Message} -> {answer ?? "(cancelled)"}");
            args.SetResult(answer);
        }
    }

    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => Looper.MainLooper?.IsCurrentThread != true;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is always Light here, while the real platform service reports Dark when the
        /// system is in night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper?.Post(action); // a stopped looper drops it

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var looper = Looper.MainLooper;
            void Tick() { if (callback()) looper.PostDelayed(Tick, (long)interval.TotalMilliseconds); }
            looper.PostDelayed(Tick, (long)interval.TotalMilliseconds);
        }

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>
        /// Any name gives Color.Default in this stub, unlike Xamarin.Forms on Android, which looks
        /// the name up among the platform's system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// This stub throws for every call, where Xamarin.Forms on Android returns the
        /// application's isolated storage store.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on this host");

        /// <summary>
        /// The URI is only written to the host log here; Xamarin.Forms on Android starts an
        /// activity to view it.
        /// </summary>
        public void OpenUriAction(Uri uri) => HostUser.HostLog.Write("open-uri", uri.ToString());

        public void QuitApplication() => HostUser.HostLog.Write("activity", "quit");

        /// <summary>
        /// Every view measures 0 x 0 here, while Xamarin.Forms on Android measures the view's
        /// native renderer against the two constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>Animation frames every 16 ms on the main looper.</summary>
    sealed class LooperTicker : Ticker
    {
        bool enabled;

        protected override void EnableTimer()
        {
            enabled = true;
            var looper = Looper.MainLooper;
            void Frame() { if (!enabled) return; SendSignals(); looper.PostDelayed(Frame, 16); }
            looper.PostDelayed(Frame, 16);
        }

        protected override void DisableTimer() => enabled = false;
    }

    /// <summary>A 1080 x 2340 phone at density 3 (360 x 780 units), held upright.</summary>
    sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen size and density are fixed values here, whereas Xamarin.Forms on Android
        /// reads them from the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            void Add(string key, double size) => resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return resources;
        }
    }

    /// <summary>Application.Properties, kept in the app-data folder.</summary>
    sealed class Deserializer : IDeserializer
    {
        static string File => Path.Combine(global::Android.DeviceStore.DataDir, "PropertyStore.forms");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = null;
            try
            {
                if (System.IO.File.Exists(File))
                    using (var stream = System.IO.File.OpenRead(File))
                        properties = (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream);
            }
            catch (Exception ex) { Console.WriteLine("Could not read the application properties: " + ex.Message); }
            return Task.FromResult(properties ?? new Dictionary<string, object>());
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            try
            {
                using (var memory = new MemoryStream())
                {
                    new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(memory, new Dictionary<string, object>(properties));
                    System.IO.File.WriteAllBytes(File, memory.ToArray());
                }
            }
            catch (Exception ex) { Console.WriteLine("Could not save the application properties: " + ex.Message); }
            return Task.CompletedTask;
        }
    }
}
