// Stands in for Xamarin.Forms' Android start-up (Forms.Init) and its ExportRendererAttribute: the
// platform services of the stand-in phone (runtime platform Android, its main thread, timers, sizes),
// the device (a phone), the system resources, and the renderers and dependencies the app registers.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Stub;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo(activity);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Phone.IsMainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here, whereas Xamarin.Forms on Android reports the system's dark or
            /// light setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);

            public Ticker CreateTicker() => new PhoneTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => string.Concat(SHA256.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                _ => 14
            };

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

            /// <summary>
            /// Gives null here, where Xamarin.Forms on Android returns the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => null;

            /// <summary>
            /// Only prints the address; Xamarin.Forms on Android starts an activity to open it.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Phone.Post(() =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            public void QuitApplication() => Phone.Activity?.Finish();

            /// <summary>
            /// Always an empty request here, while the real one measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }

        sealed class PhoneTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() => timer = new Timer(_ => Phone.Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        sealed class PhoneInfo : DeviceInfo
        {
            readonly global::Android.Util.DisplayMetrics metrics;

            public PhoneInfo(Context context)
            {
                metrics = context.Resources.DisplayMetrics;
            }

            public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);

            public override double ScalingFactor => metrics.Density;
        }

        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
