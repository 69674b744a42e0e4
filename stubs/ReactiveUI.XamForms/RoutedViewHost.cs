// Stand-in for the ReactiveUI.XamForms package (not served for ReactiveUI 20 on netstandard2.0):
// RoutedViewHost, a NavigationPage whose page stack follows the Router of the app's IScreen, and
// the activation of Xamarin.Forms pages for WhenActivated (Appearing/Disappearing).
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
	public class RoutedViewHost : NavigationPage, IActivatableView
	{
		Task syncing = Task.CompletedTask;
		bool ownChange;

		static RoutedViewHost()
		{
			Locator.CurrentMutable.RegisterConstant(new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
		}

		public RoutedViewHost()
		{
			Router = Locator.Current.GetService<IScreen>().Router;
			// The user's back button pops a page: its view model leaves the router's stack too.
			Popped += (sender, e) =>
			{
				if (!ownChange && Router.NavigationStack.Count > 0)
					Router.NavigationStack.RemoveAt(Router.NavigationStack.Count - 1);
			};
			Router.NavigationChanged.StartWith(default(DynamicData.IChangeSet<IRoutableViewModel>))
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(_ => syncing = syncing.ContinueWith(t => Sync(), TaskScheduler.FromCurrentSynchronizationContext()).Unwrap());
		}

		public RoutingState Router { get; }

		/// <summary>
		/// Makes the page stack match the router's: the pages past the first difference go, the
		/// pages of the view models past it come (NavigateAndReset replaces the root).
		/// </summary>
		async Task Sync()
		{
			var models = Router.NavigationStack.ToList();
			var pages = Navigation.NavigationStack.ToList();
			int same = 0;
			while (same < models.Count && same < pages.Count && ReferenceEquals(((IViewFor)pages[same]).ViewModel, models[same]))
				same++;
			ownChange = true;
			try
			{
				if (same == 0 && pages.Count > 0 && models.Count > 0)
				{
					Navigation.InsertPageBefore(PageFor(models[0]), pages[0]);
					pages.Insert(0, null);
					same = 1;
				}
				for (int i = pages.Count - 1; i >= same; i--)
				{
					if (i == pages.Count - 1)
						await PopAsync(false);
					else
						Navigation.RemovePage(pages[i]);
				}
				foreach (var model in models.Skip(same))
					await PushAsync(PageFor(model), false);
			}
			finally
			{
				ownChange = false;
			}
		}

		static Page PageFor(IRoutableViewModel model)
		{
			var view = ViewLocator.Current.ResolveView(model);
			view.ViewModel = model;
			var page = (Page)view;
			page.Title = model.UrlPathSegment;
			return page;
		}
	}

	/// <summary>A page is active while it is shown: from Appearing to Disappearing.</summary>
	public class ActivationForViewFetcher : IActivationForViewFetcher
	{
		public int GetAffinityForView(Type view) => typeof(Page).IsAssignableFrom(view) ? 10 : 0;

		public IObservable<bool> GetActivationForView(IActivatableView view)
		{
			var page = (Page)view;
			return Observable.Merge(
				Observable.FromEventPattern(h => page.Appearing += h, h => page.Appearing -= h).Select(_ => true),
				Observable.FromEventPattern(h => page.Disappearing += h, h => page.Disappearing -= h).Select(_ => false));
		}
	}
}
