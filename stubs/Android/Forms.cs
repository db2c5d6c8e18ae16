// Stand-in for Xamarin.Forms.Platform.Android (the Forms Android renderer): Forms runs on its real
// package with these platform services, and the page shown can be read back as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            // Unlike the real Forms.Init, this only installs platform services, the phone idiom
            // and an empty system resource dictionary; no renderers are registered.
            Device.PlatformServices = new PlatformServices(activity.GetType().Assembly);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class PlatformServices : IPlatformServices
        {
            private readonly Assembly head;

            public PlatformServices(Assembly head) { this.head = head; }

            /// <summary>
            /// Unlike Android, where the action is posted to the UI looper and runs later, it runs
            /// at once on the calling thread, because IsInvokeRequired is always false.
            /// </summary>
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light, whatever the device's theme setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => action();

            /// <summary>Forms scans these once, at the first DependencyService.Get: the XAML
            /// loader's assembly and the Android head must be among them.</summary>
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies()
                .Append(typeof(Xamarin.Forms.Xaml.Extensions).Assembly).Append(head).Distinct().ToArray();

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                // The callback runs on a thread-pool timer thread, not on the Android main thread
                // as it does in Forms.
                timer = new Timer(_ =>
                {
                    if (!callback()) timer.Dispose();
                }, null, interval, interval);
            }

            /// <summary>
            /// Both timer hooks are empty, so this ticker never ticks and animations driven by it
            /// never advance.
            /// </summary>
            public Ticker CreateTicker() => new StandInTicker();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) =>
                Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>
            /// Fixed sizes, whatever the element type and useOldSizes, where Android derives named
            /// sizes from the device's text metrics.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, _ => 14,
            };

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// Always a zero size; no native view is measured.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(0, 0));

            /// <summary>
            /// These throw NotSupportedException instead of loading a stream, opening storage or a
            /// URI, or quitting.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
        }

        private class StandInTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }

}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        public Xamarin.Forms.Application Application { get; private set; }

        /// <summary>
        /// Only stores the application; unlike Forms, no renderers or content view are created for
        /// its MainPage.
        /// </summary>
        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            Application = application;
            Xamarin.Forms.Application.Current = application;
        }
    }

    /// <summary>Reads a Forms page as text: its title, tabs, labels, entries, buttons and list rows.</summary>
    public static class PageReader
    {
        public static IEnumerable<string> Describe(Page page)
        {
            switch (page)
            {
                case TabbedPage tabbed:
                    yield return "Tabs: " + string.Join(" | ", tabbed.Children.Select(c => c.Title));
                    foreach (var line in Describe(tabbed.CurrentPage)) yield return line;
                    yield break;
                case NavigationPage navigation:
                    foreach (var line in Describe(navigation.CurrentPage)) yield return line;
                    yield break;
            }
            yield return "== " + page.Title + " ==";
            foreach (var item in page.ToolbarItems)
                yield return "(" + item.Text + ")";
            if (page is ContentPage content && content.Content != null)
                foreach (var line in Describe(content.Content)) yield return line;
        }

        public static IEnumerable<string> Describe(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrEmpty(text)) yield return text;
                    yield break;
                case SearchBar search:
                    yield return "[" + (search.Text ?? search.Placeholder) + "]";
                    yield break;
                case Entry entry:
                    yield return "[" + entry.Text + "]";
                    yield break;
                case Editor editor:
                    yield return "[" + editor.Text + "]";
                    yield break;
                case Button button:
                    yield return "(" + button.Text + (button.IsEnabled ? ")" : ", disabled)");
                    yield break;
                case ListView list:
                    foreach (var item in list.ItemsSource ?? new object[0])
                        foreach (var line in DescribeRow(list, item)) yield return "- " + line;
                    yield break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var line in Describe(child)) yield return line;
        }

        private static IEnumerable<string> DescribeRow(ListView list, object item)
        {
            var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
            if (template == null)
            {
                yield return item?.ToString();
                yield break;
            }
            var cell = (Cell)template.CreateContent();
            cell.BindingContext = item;
            switch (cell)
            {
                case TextCell textCell:
                    yield return string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                    break;
                case ViewCell viewCell:
                    yield return string.Join(" | ", Describe(viewCell.View));
                    break;
            }
        }
    }
}

namespace Android
{
    public static partial class DeviceState
    {
        /// <summary>The top activity's screen as text: the Forms page it shows, or its own views.</summary>
        public static IEnumerable<string> DescribeScreen()
        {
            var activity = TopActivity;
            if (activity is Xamarin.Forms.Platform.Android.FormsAppCompatActivity forms && forms.Application != null)
                return Xamarin.Forms.Platform.Android.PageReader.Describe(forms.Application.MainPage);
            return activity?.ContentView?.Describe() ?? Enumerable.Empty<string>();
        }
    }
}
