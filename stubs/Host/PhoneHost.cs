// Stand-in for the phone host, which isn't here: what Android and MAUI's platform layer do for the
// app. It installs a dispatcher, Preferences, SecureStorage, Connectivity, DeviceInfo and the
// pickers, starts the app through its own MauiProgram.CreateMauiApp(), makes its window, answers
// and records every alert and prompt, and hands the camera view a scanned barcode.
using System.Reflection;
using Microsoft.Maui.Controls.Internals;
using ZXing.Net.Maui.Controls;

namespace VallaTra.Host
{
    public record Alert(string Title, string Message);

    public class PhoneHost
    {
        static readonly Dictionary<string, object> preferences = new();
        static readonly Dictionary<string, string> secrets = new();
        static bool installed;

        public MauiApp MauiApp { get; private set; }
        public Application App { get; private set; }
        public Window Window { get; private set; }

        /// <summary>Every alert and prompt shown, in order.</summary>
        public List<Alert> Alerts { get; } = new();

        /// <summary>The answer to a Yes/No alert.</summary>
        public bool AlertAnswer { get; set; } = true;

        /// <summary>What the user types into a prompt; null cancels it.</summary>
        public string PromptAnswer { get; set; }

        /// <summary>The file the file picker and the camera hand over.</summary>
        public static string ChosenFile { get; set; }

        /// <summary>Starts the app as the phone does. A new phone starts with no stored preferences or secrets.</summary>
        public static PhoneHost Start(bool newPhone = true)
        {
            if (newPhone)
            {
                lock (preferences) preferences.Clear();
                lock (secrets) secrets.Clear();
            }
            Install();
            var host = new PhoneHost();
            host.MauiApp = MauiProgram.CreateMauiApp();
            host.App = (Application)host.MauiApp.Services.GetRequiredService<IApplication>();
            // Pages only show alerts once the platform has them.
            host.App.DescendantAdded += (_, e) => { if (e.Element is Page page) page.IsPlatformEnabled = true; };
            host.Window = (Window)((IApplication)host.App).CreateWindow(null);
            var alertManager = typeof(Window).Assembly.GetType("Microsoft.Maui.Controls.Platform.IAlertManager");
            typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(host.Window, Fake.Make(alertManager, host.Answer));
            ((IWindow)host.Window).Created();
            ((IWindow)host.Window).Activated();
            return host;
        }

        /// <summary>The page on top: a modal page, else the navigation stack's top.</summary>
        public Page CurrentPage
        {
            get
            {
                var page = Window.Navigation.ModalStack.LastOrDefault() ?? Window.Page;
                return page is NavigationPage nav ? nav.CurrentPage : page;
            }
        }

        /// <summary>What the camera does when it reads a barcode on the current page.</summary>
        public void Scan(string value) =>
            CurrentPage.GetVisualTreeDescendants().OfType<CameraBarcodeReaderView>().First().Detect(value);

        object Answer(MethodInfo method, object[] args)
        {
            switch (args.ElementAtOrDefault(1))
            {
                case AlertArguments alert:
                    Record(alert.Title, alert.Message);
                    alert.SetResult(alert.Cancel == null || AlertAnswer);
                    break;
                case PromptArguments prompt:
                    Record(prompt.Title, prompt.Message);
                    prompt.SetResult(PromptAnswer);
                    break;
                case ActionSheetArguments sheet:
                    Record(sheet.Title, null);
                    sheet.SetResult(sheet.Cancel);
                    break;
            }
            return Fake.Default(method);
        }

        void Record(string title, string message)
        {
            lock (Alerts) Alerts.Add(new Alert(title, message));
        }

        static void Install()
        {
            if (installed) return;
            installed = true;
            DispatcherProvider.SetCurrent(new InlineDispatcher());
            SetDefault(typeof(Preferences), "SetDefault", new MemoryPreferences());
            SetDefault(typeof(SecureStorage), "SetDefault", new MemorySecureStorage());
            SetDefault(typeof(Connectivity), "SetCurrent", Fake.Make(typeof(IConnectivity), (m, _) => m.Name switch
            {
                "get_NetworkAccess" => NetworkAccess.Internet,
                "get_ConnectionProfiles" => new[] { ConnectionProfile.WiFi },
                _ => Fake.Default(m),
            }));
            SetDefault(typeof(DeviceInfo), "SetCurrent", Fake.Make(typeof(IDeviceInfo), (m, _) => m.Name switch
            {
                "get_Platform" => DevicePlatform.Android,
                "get_Idiom" => DeviceIdiom.Phone,
                "get_DeviceType" => DeviceType.Physical,
                "get_Version" => new Version(14, 0),
                _ => m.ReturnType == typeof(string) ? "Android" : Fake.Default(m),
            }));
            // The pickers hand over the file the user chose, as a FileResult the app reads.
            Func<MethodInfo, object[], object> picker = (m, _) => m.Name switch
            {
                "get_IsCaptureSupported" => true,
                "PickAsync" or "CapturePhotoAsync" => Task.FromResult(ChosenFile == null ? null : new FileResult(ChosenFile)),
                _ => Fake.Default(m),
            };
            SetDefault(typeof(FilePicker), "SetDefault", Fake.Make(typeof(IFilePicker), picker));
            SetDefault(typeof(MediaPicker), "SetDefault", Fake.Make(typeof(IMediaPicker), picker));
        }

        static void SetDefault(Type type, string setter, object implementation) =>
            type.GetMethod(setter, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { implementation });

        /// <summary>The main thread: work sent to it runs at once on the caller's thread.</summary>
        class InlineDispatcher : IDispatcher, IDispatcherProvider
        {
            public bool IsDispatchRequired => false;
            public bool Dispatch(Action action) { action(); return true; }
            public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => action()); return true; }
            public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
            public IDispatcher GetForCurrentThread() => this;
        }

        /// <summary>The phone's stored preferences, kept while the process runs.</summary>
        class MemoryPreferences : IPreferences
        {
            public bool ContainsKey(string key, string sharedName = null) { lock (preferences) return preferences.ContainsKey(key); }
            public void Remove(string key, string sharedName = null) { lock (preferences) preferences.Remove(key); }
            public void Clear(string sharedName = null) { lock (preferences) preferences.Clear(); }

            public void Set<T>(string key, T value, string sharedName = null)
            {
                lock (preferences)
                    if (value == null) preferences.Remove(key); else preferences[key] = value;
            }

            public T Get<T>(string key, T defaultValue, string sharedName = null)
            {
                lock (preferences) return preferences.TryGetValue(key, out var value) ? (T)value : defaultValue;
            }
        }

        /// <summary>The phone's secure storage (its keystore), kept while the process runs.</summary>
        class MemorySecureStorage : ISecureStorage
        {
            public Task<string> GetAsync(string key) { lock (secrets) return Task.FromResult(secrets.GetValueOrDefault(key)); }
            public Task SetAsync(string key, string value) { lock (secrets) secrets[key] = value; return Task.CompletedTask; }
            public bool Remove(string key) { lock (secrets) return secrets.Remove(key); }
            public void RemoveAll() { lock (secrets) secrets.Clear(); }
        }
    }

    /// <summary>An object of a platform interface whose calls a function answers.</summary>
    public class Fake : DispatchProxy
    {
        Func<MethodInfo, object[], object> answer;

        public static object Make(Type type, Func<MethodInfo, object[], object> answer)
        {
            var fake = DispatchProxy.Create(type, typeof(Fake));
            ((Fake)fake).answer = answer;
            return fake;
        }

        public static object Default(MethodInfo method) =>
            method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;

        protected override object Invoke(MethodInfo method, object[] args) => answer(method, args);
    }
}
