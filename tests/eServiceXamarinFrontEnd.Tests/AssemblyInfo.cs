// The app and Xamarin.Forms keep global state (Application.Current, DependencyService, the
// caches), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
