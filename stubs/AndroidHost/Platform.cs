// Part of the Android host's stand-in: the Xamarin.Forms platform that Forms.Init sets up on a
// phone (Device.PlatformServices with RuntimePlatform Android, the device info, the system
// resources, the ticker of animations), all running on one UI loop, which is also ReactiveUI's
// main-thread scheduler.
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
	public static class Platform
	{
		public static UiLoop Loop { get; private set; }

		/// <summary>Links the app asked the phone to open (attachments), newest last.</summary>
		public static readonly System.Collections.Generic.List<Uri> OpenedUris = new System.Collections.Generic.List<Uri>();

		public static void Init()
		{
			if (Loop != null)
				return;
			// A phone is no unit-test runner: ReactiveUI then keeps its main thread on the UI loop.
			Splat.ModeDetector.OverrideModeDetector(new PhoneMode());
			Loop = new UiLoop();
			Device.PlatformServices = new Services();
			Device.Info = new Info();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
			RxApp.MainThreadScheduler = new SynchronizationContextScheduler(Loop, false);
		}

		class PhoneMode : Splat.IModeDetector
		{
			public bool? InUnitTestRunner() => false;
		}

		class Services : IPlatformServices
		{
			public bool IsInvokeRequired => !Loop.IsUiThread;

			public string RuntimePlatform => Device.Android;

			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public void BeginInvokeOnMainThread(Action action) => Loop.Post(action);

			public Ticker CreateTicker() => new LoopTicker();

			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

			public string GetHash(string input) => GetMD5Hash(input);

			public string GetMD5Hash(string input)
			{
				using (var md5 = MD5.Create())
					return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
			}

			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Small: return 12;
					case NamedSize.Medium: return 16;
					case NamedSize.Large: return 20;
					default: return 14;
				}
			}

			public Color GetNamedColor(string name) => Color.Default;

			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

			public void OpenUriAction(Uri uri)
			{
				lock (OpenedUris)
					OpenedUris.Add(uri);
				Console.WriteLine("[phone] opens " + uri);
			}

			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				Timer timer = null;
				timer = new Timer(_ => Loop.Post(() =>
				{
					if (callback())
						timer.Change(interval, Timeout.InfiniteTimeSpan);
					else
						timer.Dispose();
				}), null, interval, Timeout.InfiniteTimeSpan);
			}

			public void QuitApplication() => Environment.Exit(0);

			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
				=> new SizeRequest(new Size(Math.Min(widthConstraint, 320), 40));
		}

		/// <summary>True while an animation runs (a popup fading in or out): the screen has not settled yet.</summary>
		public static bool Animating { get; private set; }

		class LoopTicker : Ticker
		{
			Timer timer;

			protected override void EnableTimer()
			{
				Animating = true;
				timer = new Timer(_ => Loop.Post(() => SendSignals()), null, 0, 16);
			}

			protected override void DisableTimer()
			{
				timer?.Dispose();
				timer = null;
				Animating = false;
			}
		}

		class Info : DeviceInfo
		{
			public override Size PixelScreenSize => new Size(1080, 1920);

			public override Size ScaledScreenSize => new Size(360, 640);

			public override double ScalingFactor => 3;
		}

		class SystemResources : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}
	}
}
