/*
 * Exposes the device's current culture as a CultureInfo for shared code.
 */
using System.Globalization;

namespace LorbeNo.Services {
    public interface ILocalize {
        CultureInfo GetCurrentCultureInfo();
    }
}
