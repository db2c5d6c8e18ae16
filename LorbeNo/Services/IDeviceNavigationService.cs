/*
 * Lets shared code open this application's page in device settings.
 */
namespace LorbeNo.Services {
    public interface IDeviceNavigationService {
        void NavigateToApplicationSettings();
    }
}
