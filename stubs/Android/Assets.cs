// Stand-in for the Android platform's assets and locale: the head's Assets/ files, shipped beside the build.
using System;
using System.IO;

namespace Android.Content.Res
{
    public class AssetManager
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }
}

namespace Android.Content
{
    public partial class Context
    {
        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();
    }
}

namespace Java.Util
{
    public class Locale
    {
        private readonly string tag;
        private Locale(string tag) { this.tag = tag; }
        public static Locale Default => new Locale(Android.DeviceState.Locale);
        public string ToLanguageTag() => tag;
    }
}
