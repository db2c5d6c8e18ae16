using System.Globalization;
using LorbeNo.Droid.Services;
using LorbeNo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]
namespace LorbeNo.Droid.Services
{
    public class Localize : ILocalize
    {
        /// <summary>The device's language; one .NET does not know falls back to the invariant culture.</summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            try
            {
                return new CultureInfo(Java.Util.Locale.Default.ToLanguageTag());
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
