// Part of the Android host's stand-in: the phone's screen, as text. It does for the app what the
// Android platform does (LoadApplication's start, Appearing/Disappearing of the pages shown, the
// dialogs of DisplayAlert/DisplayActionSheet, the back button), prints the page on top with the
// notifications of the pushes that came, and plays the user's touches and typing.
using System;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SlideOverKit;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfRating.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
	public sealed class Screen : IDisposable
	{
		public const string Help = "commands: type NAME TEXT | tap NAME [ROW] | pick NAME N | answer TEXT | back | quit";

		public static TimeSpan QuietPeriod = TimeSpan.FromMilliseconds(300);

		static readonly PropertyInfo PlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled");
		static int inFlight;
		static DateTime lastHttp;

		readonly Application app;
		readonly List<object> dialogs = new List<object>();
		readonly List<string> said = new List<string>();
		readonly HashSet<Page> hooked = new HashSet<Page>();
		List<Page> shown = new List<Page>();
		List<string> notices = new List<string>();
		Dictionary<string, object> names = new Dictionary<string, object>();
		Dictionary<object, string> fields;
		int unnamed;
		bool disposed;

		/// <summary>The HTTP requests of the process under way, from System.Net.Http's diagnostic events.</summary>
		static Screen() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

		/// <summary>Starts the app as LoadApplication and the activity's start do; call it on the UI loop.</summary>
		public Screen(Application app)
		{
			this.app = app;
			Application.SetCurrentApplication(app);
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => dialogs.Add(a));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => dialogs.Add(a));
			Platform.Loop.UnhandledException += OnError;
			app.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") Later(); };
			app.ModalPushed += (s, e) => Later();
			app.ModalPopped += (s, e) => Later();
			app.SendStart();
			PushClient.Start();
			Later();
		}

		/// <summary>The app's process ends: the pages shown go (Disappearing), so none of them still listens to messages.</summary>
		public void Dispose()
		{
			disposed = true;
			Platform.Loop.Invoke(() => shown.ForEach(p => ((IPageController)p).SendDisappearing()));
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
			Platform.Loop.UnhandledException -= OnError;
		}

		void OnError(Exception e)
		{
			lock (said)
				said.Add("! app error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		}

		void Later() => Device.BeginInvokeOnMainThread(ShowPages);

		/// <summary>
		/// The pages on the phone's screen: the top modal page and the current pages inside it, and
		/// below a popup the pages under it too. Those that come get Appearing (and a platform, so
		/// that their alerts are shown), those that go get Disappearing.
		/// </summary>
		void ShowPages()
		{
			if (disposed)
				return;
			var now = new List<Page>();
			var modals = app.MainPage?.Navigation.ModalStack ?? new Page[0];
			for (int i = modals.Count - 1; i >= -1; i--)
			{
				var top = i < 0 ? app.MainPage : modals[i];
				for (var p = top; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
				{
					now.Add(p);
					if (hooked.Add(p))
					{
						PlatformEnabled.SetValue(p, true);
						p.PropertyChanged += (s, e) => { if (e.PropertyName == "CurrentPage") Later(); };
					}
				}
				if (!(top is PopupPage))
					break;
			}
			foreach (var p in shown.Except(now))
				((IPageController)p).SendDisappearing();
			foreach (var p in now.Except(shown))
				((IPageController)p).SendAppearing();
			shown = now;
		}

		/// <summary>Waits (not on the UI loop) until the loop has been idle a quiet period, no HTTP request or animation is under way and no work waits for a pool thread.</summary>
		public bool WaitSettled(int timeoutMs = 15000)
		{
			if (Platform.Loop.IsUiThread)
				throw new InvalidOperationException("WaitSettled can't run on the UI loop");
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (DateTime.UtcNow < end)
			{
				var last = Platform.Loop.LastActivity > lastHttp ? Platform.Loop.LastActivity : lastHttp;
				if (Platform.Loop.IsIdle && inFlight == 0 && !Platform.Animating && ThreadPool.PendingWorkItemCount == 0 && DateTime.UtcNow - last >= QuietPeriod)
					return true;
				Thread.Sleep(20);
			}
			return false;
		}

		Page Root()
		{
			var modals = app.MainPage?.Navigation.ModalStack;
			return modals?.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
		}

		Page Top()
		{
			var p = Root();
			while (p is IPageContainer<Page> c && c.CurrentPage != null)
				p = c.CurrentPage;
			return p;
		}

		/// <summary>The screen: a pending dialog, the page on top (its shown slide menu instead of its content), its toolbar, its visible elements.</summary>
		public string Render() => Platform.Loop.Invoke(() =>
		{
			var sb = new StringBuilder();
			names = new Dictionary<string, object>();
			fields = new Dictionary<object, string>();
			unnamed = 0;
			if (dialogs.Count > 0)
				sb.Append(dialogs.Last() is AlertArguments a ? "ALERT " + Q(a.Title) + " " + Q(a.Message) : "ACTION SHEET " + Q(((ActionSheetArguments)dialogs.Last()).Title))
					.AppendLine(" -> answer " + string.Join(" | ", Buttons(dialogs.Last()).Select(Q)));
			var page = Top();
			if (page == null)
				return sb.Append("(no page)").ToString();
			var head = page.Parent as CarouselPage ?? page;
			sb.Append(head.GetType().Name + " " + Q(head.Title));
			if (head is CarouselPage cp)
				sb.Append($" page {cp.Children.IndexOf((ContentPage)page) + 1}/{cp.Children.Count}");
			sb.AppendLine();
			Own(head);
			Own(page);
			var tools = new List<string>();
			for (Element e = page; e is Page p; e = e.Parent)
				foreach (var t in p.ToolbarItems)
					tools.Add(Name(t, true) + " " + Q(t.Text) + (t.IsEnabled ? "" : " [disabled]"));
			if (tools.Count > 0)
				sb.AppendLine("toolbar: " + string.Join(" | ", tools));
			if (page is MenuContainerPage m && m.SlideMenu?.IsShown == true)
			{
				sb.AppendLine("menu " + m.SlideMenu.GetType().Name + " (back hides it)");
				Walk(sb, m.SlideMenu, 1);
			}
			else
				Walk(sb, page, 0);
			notices.ForEach(n => sb.AppendLine("[notification] " + n));
			return sb.ToString().TrimEnd();
		});

		void Walk(StringBuilder sb, Element e, int depth)
		{
			if (e is VisualElement v && !v.IsVisible)
				return;
			Own(e);
			// A named control of the app's own that wraps a button (ButtonWithBusyIndicator) is
			// that button to the user: the button takes the control's name.
			if (e is ContentView cv && cv.Content != null && cv.GetType().Assembly != typeof(Element).Assembly && fields.TryGetValue(cv, out var own))
				foreach (var b in ((IElementController)cv.Content).LogicalChildren.OfType<Button>())
					fields[b] = own;
			var text = Describe(e);
			if (text != null)
			{
				var pad = new string(' ', 2 * depth++);
				sb.Append(pad).Append(Name(e, !(e is Label || e is Image || e is ActivityIndicator || e is WebView) || Tappable(e) != null))
					.Append(' ').AppendLine(text.Replace("\n", "\n" + pad + "  "));
			}
			if (!(e is ListView))
				foreach (var c in ((IElementController)e).LogicalChildren)
					Walk(sb, c, depth);
		}

		/// <summary>The x:Names: fields of the app's own elements (pages, XAML views, cells) that hold an element.</summary>
		void Own(Element owner)
		{
			var prefix = fields.TryGetValue(owner, out var n) && !(owner is Page || owner is SlideMenuView) ? n + "." : "";
			for (var t = owner.GetType(); t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue(owner) is Element x && x != owner && !fields.ContainsKey(x))
						fields[x] = prefix + (f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name);
		}

		/// <summary>The name a command uses: the x:Name (NAME#2 for the second of a name), #N for an unnamed element one can use, else -.</summary>
		string Name(object e, bool usable)
		{
			if (!fields.TryGetValue(e, out var name))
			{
				if (!usable)
					return "-";
				name = "#" + ++unnamed;
			}
			for (int k = 2; names.ContainsKey(name); k++)
				name = name.Split('#')[0] + "#" + k;
			names[name] = e;
			return name;
		}

		static string Q(string s) => "\"" + s?.Replace("\n", "\\n") + "\"";

		static string Off(VisualElement v) => v.IsEnabled ? "" : " [disabled]";

		static string Input(string text, string placeholder, bool password = false) => (string.IsNullOrEmpty(text) ? "[" + placeholder + "]"
			: password ? new string('•', text.Length) : Q(text)) + (password ? " (password)" : "");

		static View Tappable(Element e)
		{
			for (var v = e as View; v != null; v = v.Parent as View)
				if (v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
					return v;
			return null;
		}

		static string Describe(Element e)
		{
			var tap = e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? " (tap)" : "";
			switch (e)
			{
				case Entry x: return "Entry " + Input(x.Text, x.Placeholder, x.IsPassword) + Off(x) + tap;
				case Editor x: return "Editor " + Input(x.Text, (string)((dynamic)x).Placeholder) + Off(x) + tap;
				case Label x: return "Label " + Q(x.Text) + tap;
				case Button x: return "Button " + Q(x.Text) + Off(x) + tap;
				case Picker x: return "Picker " + Q(x.Title) + " [" + string.Join(" | ", x.Items.Select((s, i) => (i == x.SelectedIndex ? "*" : "") + i + ":" + s)) + "]" + Off(x);
				case TimePicker x: return "TimePicker " + x.Time.ToString(@"hh\:mm") + Off(x);
				case Switch x: return "Switch " + (x.IsToggled ? "on" : "off") + Off(x);
				case Image x: return "Image " + (x.Source as FileImageSource)?.File + tap;
				case ActivityIndicator x: return x.IsRunning ? "ActivityIndicator running" : null;
				case SfAutoComplete x: return "AutoComplete " + Input(x.Text, x.Watermark) + " suggestions [" + string.Join(" | ", x.Suggestions.Select((s, i) => i + ":" + s)) + "]";
				case SfRating x: return "Rating " + x.Value + "/5";
				case WebView x: return "WebView " + (x.Source is HtmlWebViewSource h ? $"[html {h.Html?.Length ?? 0} chars]" : (x.Source as UrlWebViewSource)?.Url);
				case ListView x:
					var rows = x.TemplatedItems;
					return $"ListView {rows.Count} rows" + string.Concat(Enumerable.Range(0, rows.Count).Select(i => "\n" + (Equals(rows[i].BindingContext, x.SelectedItem) ? "*" : " ")
						+ "[" + i + "] " + string.Join(" | ", Texts((rows[i] as ViewCell)?.View))));
				default: return tap == "" ? null : e.GetType().Name + tap;
			}
		}

		static IEnumerable<string> Texts(Element e)
		{
			if (e == null || e is VisualElement v && !v.IsVisible)
				return new string[0];
			var text = e is Label l ? l.Text : (e as Button)?.Text;
			return (string.IsNullOrEmpty(text) ? new string[0] : new[] { text.Replace("\n", " ") }).Concat(((IElementController)e).LogicalChildren.SelectMany(Texts));
		}

		static IEnumerable<string> Buttons(object dialog) => (dialog is AlertArguments a ? new[] { a.Accept, a.Cancel }
			: ((ActionSheetArguments)dialog).Buttons.Concat(new[] { ((ActionSheetArguments)dialog).Destruction, ((ActionSheetArguments)dialog).Cancel })).Where(b => b != null);

		/// <summary>Runs a command on the UI loop and waits until the app settles; returns what the screen says about it (errors), or "".</summary>
		public string Execute(string command)
		{
			// Pushes that came since the last touch arrive now, each shown as a notification.
			notices = PushClient.Fetch();
			Platform.Loop.Invoke(() => notices.ForEach(PushClient.Receive));
			var words = command.Trim().Split(new[] { ' ' }, 2);
			string error = null;
			if (words[0] != "")
			{
				try { Platform.Loop.Invoke(() => { Render(); error = Run(words[0], words.Length > 1 ? words[1].Trim() : ""); }); }
				catch (AggregateException e) { OnError(e.InnerException); }
			}
			if (!WaitSettled())
				error = (error == null ? "" : error + "\n") + "! not settled after 15 s";
			lock (said)
			{
				if (error != null)
					said.Insert(0, error);
				var text = string.Join("\n", said);
				said.Clear();
				return text;
			}
		}

		string Run(string verb, string rest)
		{
			var dialog = dialogs.LastOrDefault();
			if (verb == "answer")
			{
				var button = dialog == null ? null : Buttons(dialog).FirstOrDefault(b => string.Equals(b, rest, StringComparison.OrdinalIgnoreCase));
				if (button == null)
					return dialog == null ? "no alert to answer" : "answer one of: " + string.Join(" | ", Buttons(dialog));
				return Close(dialog, button);
			}
			if (verb == "back")
				return Back(dialog);
			if (verb != "type" && verb != "tap" && verb != "pick")
				return "unknown command; " + Help;
			if (dialog != null)
				return "an alert is shown: answer it (or back)";
			var words = rest.Split(new[] { ' ' }, 2);
			if (!names.TryGetValue(words[0], out var e))
				return "no " + words[0] + " on the screen";
			var arg = words.Length > 1 ? words[1] : "";
			if (e is VisualElement v && !v.IsEnabled || e is MenuItem m && !m.IsEnabled)
				return words[0] + " is disabled";
			var n = int.TryParse(arg, out var i) ? i : -1;
			switch (verb)
			{
				case "type": return Type(e, arg) ? null : words[0] + " takes no such text";
				case "pick": return Pick(e, n) ? null : "no choice " + arg + " in " + words[0];
				default: return Tap(e, n) ? null : e is ListView ? "no row " + arg + " in " + words[0] : words[0] + " can't be tapped";
			}
		}

		string Close(object dialog, string button)
		{
			dialogs.Remove(dialog);
			if (dialog is AlertArguments a)
				a.SetResult(button != null && button == a.Accept);
			else
				((ActionSheetArguments)dialog).SetResult(button);
			return null;
		}

		/// <summary>The back button: closes a dialog, a popup (unless it keeps itself), a slide menu, else goes to the pages.</summary>
		string Back(object dialog)
		{
			if (dialog != null)
				return Close(dialog, null);
			if (Root() is PopupPage popup)
			{
				if (!popup.SendBackButtonPressed())
					PopupNavigation.PopAsync();
				return null;
			}
			if (Top() is MenuContainerPage m && m.SlideMenu?.IsShown == true)
				m.HideMenu();
			else if (Root()?.SendBackButtonPressed() != true)
				return "back leaves the app: nothing to go back to";
			return null;
		}

		static bool Type(object e, string text)
		{
			switch (e)
			{
				case InputView x when !x.IsReadOnly: x.Text = text.Length > x.MaxLength ? text.Substring(0, x.MaxLength) : text; return true;
				case SfAutoComplete x: x.Text = text; return true;
				case Picker x when x.Items.Contains(text): x.SelectedIndex = x.Items.IndexOf(text); return true;
				case TimePicker x when TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var t): x.Time = t; return true;
				default: return false;
			}
		}

		static bool Pick(object e, int n)
		{
			switch (e)
			{
				case Picker x when n >= 0 && n < x.Items.Count: x.SelectedIndex = n; return true;
				case SfAutoComplete x when n >= 0 && n < x.Suggestions.Length: x.Text = x.Suggestions[n]; return true;
				case SfRating x when n >= 0 && n <= 5: x.Value = n; return true;
				case ListView x: return Tap(x, n);
				default: return false;
			}
		}

		/// <summary>A touch: a button's click, a toolbar item, a list row, a switch, else the tap gestures of the element or of the nearest parent that has some.</summary>
		static bool Tap(object e, int row)
		{
			switch (e)
			{
				case Button x: ((IButtonController)x).SendClicked(); return true;
				case ToolbarItem x: ((IMenuItemController)x).Activate(); return true;
				case Switch x: x.IsToggled = !x.IsToggled; return true;
				case ListView x:
					if (row < 0 || row >= x.TemplatedItems.Count)
						return false;
					x.NotifyRowTapped(row, x.TemplatedItems[row]);
					return true;
			}
			var v = Tappable(e as Element);
			foreach (var g in v?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>())
				g.SendTapped(v);
			return v != null;
		}

		class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			public void OnNext(DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe(this);
			}

			public void OnNext(KeyValuePair<string, object> e)
			{
				if (e.Key.EndsWith(".Start"))
					Interlocked.Increment(ref inFlight);
				else if (e.Key.EndsWith(".Stop") && Interlocked.Decrement(ref inFlight) < 0)
					Interlocked.Exchange(ref inFlight, 0);
				lastHttp = DateTime.UtcNow;
			}

			public void OnCompleted() { }

			public void OnError(Exception error) { }
		}
	}
}
