/*
 * Reports free internal and external storage sizes as long values.
 */
namespace LorbeNo.Services {
    public interface IDeviceMemoryService {
        long GetAvailableInternalMemorySize();
        long GetAvailableExternalMemorySize();
    }
}
