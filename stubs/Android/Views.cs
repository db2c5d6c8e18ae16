// Stand-in for the Android platform's views (Android.Views, Android.Widget, Android.Text, Material buttons):
// a layout file becomes a tree of these views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Text;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum WindowManagerFlags { DismissKeyguard = 0x400000, ShowWhenLocked = 0x80000, TurnScreenOn = 0x200000 }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }

    public class View
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public List<View> Children { get; } = new List<View>();
        public event EventHandler Click;

        /// <summary>
        /// Always reports success and ClearFocus does nothing, whereas Android refuses focus to
        /// views that are not focusable.
        /// </summary>
        public bool RequestFocus() => true;
        public void ClearFocus() { }

        /// <summary>What a tap on the view does.</summary>
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        public View Find(int id) =>
            Id == id ? this : Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        /// <summary>Builds the views of a layout element and its children.</summary>
        internal static View Inflate(XElement element)
        {
            var name = element.Name.LocalName;
            View view = name switch
            {
                "TextView" => new Widget.TextView(),
                "EditText" => new Widget.EditText(),
                "LinearLayout" => new Widget.LinearLayout(),
                "ProgressBar" => new Widget.ProgressBar(),
                "Button" => new Widget.Button(),
                _ when name.EndsWith("MaterialButton") => new Google.Android.Material.Button.MaterialButton(),
                _ => new View(),
            };
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = ResourceTable.IdOf("id", id.Substring(id.IndexOf('/') + 1));
            view.Visibility = (string)element.Attribute(AndroidNs + "visibility") switch
            {
                "gone" => ViewStates.Gone,
                "invisible" => ViewStates.Invisible,
                _ => ViewStates.Visible,
            };
            foreach (var child in element.Elements())
                view.Children.Add(Inflate(child));
            return view;
        }

        /// <summary>The visible views as text, one line a view that shows something.</summary>
        public virtual IEnumerable<string> Describe() =>
            Visibility == ViewStates.Visible ? Children.SelectMany(c => c.Describe()) : Enumerable.Empty<string>();
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags { Implicit = 1 }

    public class InputMethodManager
    {
        /// <summary>
        /// Always true, and nothing is shown.
        /// </summary>
        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags) => true;
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int afterCount) { Text = text; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        /// <summary>How many characters the change put in, as a keystroke gives one and a deletion none.</summary>
        public int AfterCount { get; }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        private string text;
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                // The change is what lies between the start and the end that the old and new text share.
                string old = text ?? "", now = value ?? "";
                int start = 0, end = 0;
                while (start < old.Length && start < now.Length && old[start] == now[start]) start++;
                while (end < old.Length - start && end < now.Length - start && old[old.Length - 1 - end] == now[now.Length - 1 - end]) end++;
                text = value;
                // Unlike Android's event, the args carry no start or before-count, only the new
                // text and the inserted count.
                TextChanged?.Invoke(this, new TextChangedEventArgs(value, now.Length - start - end));
            }
        }

        public override IEnumerable<string> Describe() =>
            Visibility != Android.Views.ViewStates.Visible ? Enumerable.Empty<string>()
            : string.IsNullOrEmpty(Text) ? base.Describe()
            : new[] { Text }.Concat(base.Describe());
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class LinearLayout : Android.Views.View { }

    public class ProgressBar : Android.Views.View { }
}

namespace Google.Android.Material.Button
{
    public class MaterialButton : global::Android.Widget.Button
    {
        /// <summary>The colour resource of the icon's tint.</summary>
        public int IconTintResource { get; private set; }
        public void SetIconTintResource(int resId) => IconTintResource = resId;
    }
}
