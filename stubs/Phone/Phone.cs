// The stand-in phone. Android is not on these machines: this program launches the Android head's
// launcher activity as Android does and plays the Xamarin.Forms platform for it: the main thread, the
// page on screen, alerts, the browser, the web view renderer (no real browser: a load raises Navigating
// and Navigated) and the file that keeps Application.Properties. A person types one action a line on
// standard input; after each, the phone prints its screen.
using Android.App;
using Plugin.Connectivity;
using Plugin.FirebasePushNotification;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;

namespace Phone
{
    class Phone : IPlatformServices, ISystemResourcesProvider, IDeserializer
    {
        readonly Queue<Action> mainThread = new Queue<Action>();
        readonly HashSet<WebView> rendered = new HashSet<WebView>();
        readonly Dictionary<WebView, string> addresses = new Dictionary<WebView, string>();
        readonly string propertiesFile;
        Page onScreen;

        Phone(string dataFolder)
        {
            propertiesFile = Path.Combine(dataFolder, "properties.json");
        }

        static int Main(string[] args)
        {
            string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".intranet-phone");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--offline")
                    CrossConnectivity.Current.IsConnected = false;
                else if (args[i] == "--data" && i + 1 < args.Length)
                    dataFolder = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: Phone [--offline] [--data FOLDER]");
                    return 2;
                }
            }
            Directory.CreateDirectory(dataFolder);

            // The push service's device token: made once per phone.
            string tokenFile = Path.Combine(dataFolder, "push-token");
            if (!File.Exists(tokenFile))
                File.WriteAllText(tokenFile, Guid.NewGuid().ToString("N"));
            CrossFirebasePushNotification.Current.Token = File.ReadAllText(tokenFile);

            Intranet.Entornos.URL_GEOCODING = Geocoder.Start(Path.Combine(AppContext.BaseDirectory, "places.csv"));

            var phone = new Phone(dataFolder);
            phone.Launch();
            string line;
            while ((line = Console.ReadLine()) != null && phone.Do(line.Trim()))
            {
            }
            // The app goes to the background, and Xamarin.Forms saves its properties.
            Application.Current.SendSleepAsync().Wait();
            return 0;
        }

        void Launch()
        {
            Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            DependencyService.RegisterSingleton<IDeserializer>(this);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                string button = alert.Accept ?? alert.Cancel;
                Console.WriteLine("alert: " + alert.Title + "\n" + alert.Message + "\n[" + button + "]");
                // The phone presses the shown button at once, choosing Accept if there is one. The
                // waiting page therefore gets true, or false for an alert with only Cancel.
                // Android instead waits for the person to press a button.
                alert.SetResult(alert.Accept != null);
            });

            var launcher = Assembly.Load("Intranet.Droid").GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = Activator.CreateInstance(launcher);
            launcher.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
            Application.Current.SendStart();
            Run();
            PrintScreen();
        }

        /// <summary>Does one action of the person's; false once the app leaves the screen.</summary>
        bool Do(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "type":
                    string[] nameAndText = rest.Split(new[] { ' ' }, 2);
                    if (Named(nameAndText[0]) is Entry entry)
                        entry.Text = nameAndText.Length > 1 ? nameAndText[1] : "";
                    break;
                case "tap":
                    if (Named(rest) is View view)
                        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                            tap.SendTapped(view);
                    break;
                case "back":
                    // A false result means no page handled the back press. Android would then
                    // close the activity, and here that ends the input loop.
                    if (!Application.Current.MainPage.SendBackButtonPressed())
                        return false;
                    break;
                case "offline":
                case "online":
                    CrossConnectivity.Current.IsConnected = words[0] == "online";
                    break;
                case "link":
                    var webView = Views(onScreen).OfType<WebView>().FirstOrDefault();
                    if (webView != null)
                        mainThread.Enqueue(() => Load(webView, rest));
                    else
                        Console.WriteLine("no web view on screen");
                    break;
                case "push":
                    var data = new Dictionary<string, object>();
                    if (rest != "")
                        data["url"] = rest;
                    CrossFirebasePushNotification.Current.OpenNotification(data);
                    break;
                case "gps":
                    string[] fix = rest.Split(' ');
                    if (rest == "off")
                        CrossGeolocator.Current.Fix = null;
                    else if (fix.Length == 2 && double.TryParse(fix[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                        && double.TryParse(fix[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
                        CrossGeolocator.Current.Fix = new Position { Latitude = latitude, Longitude = longitude };
                    else
                        Console.WriteLine("usage: gps LAT LON | gps off");
                    break;
                case "quit":
                    return false;
                case "":
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            Run();
            PrintScreen();
            return true;
        }

        Element Named(string name)
        {
            var element = onScreen.FindByName(name) as Element;
            if (element == null)
                Console.WriteLine("nothing named " + name + " on screen");
            return element;
        }

        /// <summary>Runs the main thread until it has nothing left to do, keeping the screen up to date.</summary>
        void Run()
        {
            do
            {
                while (mainThread.Count > 0)
                    mainThread.Dequeue()();
                Render();
            } while (mainThread.Count > 0);
        }

        void Render()
        {
            var top = Application.Current.MainPage;
            while (top is NavigationPage navigationPage)
                top = navigationPage.CurrentPage;
            if (top != onScreen)
            {
                onScreen?.SendDisappearing();
                onScreen = top;
                top.IsPlatformEnabled = true;
                top.SendAppearing();
            }
            // The web view renderer: a web view on screen loads its source, and again each time it changes.
            foreach (var webView in Views(top).OfType<WebView>().ToList())
            {
                if (!rendered.Add(webView))
                    continue;
                webView.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == WebView.SourceProperty.PropertyName)
                        mainThread.Enqueue(() => Load(webView, (webView.Source as UrlWebViewSource)?.Url));
                };
                mainThread.Enqueue(() => Load(webView, (webView.Source as UrlWebViewSource)?.Url));
            }
        }

        void Load(WebView webView, string url)
        {
            if (url == null || !Views(onScreen).Contains(webView))
                return;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webView.Source, url);
            webView.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            // With no connection the page fails, and the event carries no address.
            bool online = CrossConnectivity.Current.IsConnected;
            if (online)
                addresses[webView] = url;
            webView.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, online ? url : "",
                online ? WebNavigationResult.Success : WebNavigationResult.Failure));
        }

        void PrintScreen()
        {
            Console.WriteLine("== " + onScreen.GetType().Name);
            foreach (var field in onScreen.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Entry).IsAssignableFrom(f.FieldType)))
            {
                var entry = (Entry)field.GetValue(onScreen);
                Console.WriteLine("entry " + field.Name + ": \"" + entry.Text + "\" " + (entry.TextColor.IsDefault ? "default" : entry.TextColor.ToHex()));
            }
            foreach (var view in Views(onScreen))
            {
                if (view is Label label && Shows(label))
                    Console.WriteLine("label: " + label.Text);
                if (view is WebView webView)
                    Console.WriteLine("web view: " + (addresses.TryGetValue(webView, out string address) ? address : "(blank)"));
                if (view is ActivityIndicator indicator)
                    Console.WriteLine("loading indicator: " + (indicator.IsRunning && Shows(indicator) ? "shows" : "hidden"));
            }
            Console.WriteLine();
        }

        static IEnumerable<Element> Views(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var view in Views(child))
                    yield return view;
        }

        static bool Shows(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement visual && !visual.IsVisible)
                    return false;
            return true;
        }

        // Application.Properties, kept in the phone's data folder.
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(propertiesFile))
                foreach (var property in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(propertiesFile)))
                    properties[property.Key] = property.Value;
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            // Every value is saved as its ToString text (null stays null), so it comes back as a
            // string, and a stored number or bool is read back as text. Xamarin.Forms on Android
            // keeps each value's type.
            File.WriteAllText(propertiesFile, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value?.ToString())));
            return Task.CompletedTask;
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // Xamarin.Forms' platform services.
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always false because everything runs on the thread that reads standard input.
        /// BeginInvokeOnMainThread only queues the action for Run and does not post it to Android's
        /// UI thread.
        /// </summary>
        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => mainThread.Enqueue(action);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public void OpenUriAction(Uri uri) => Console.WriteLine("browser opens: " + uri.OriginalString);
        /// <summary>
        /// Every named size is 14, and below every native size is 0×0. On Android these values come
        /// from the device's fonts and layout measurement.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        /// <summary>
        /// Exits the process at once, so the SendSleepAsync at the end of Main never runs to save
        /// properties.
        /// </summary>
        public void QuitApplication() => Environment.Exit(0);
        /// <summary>
        /// This member and the ones below it throw. As a result, tickers (which drive animations),
        /// Device.StartTimer and GetStreamAsync fail here, although Android provides them.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }
}
