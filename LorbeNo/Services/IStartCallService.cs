/*
 * Places an outgoing call to the given phone number string.
 */
namespace LorbeNo.Services {
    public interface IStartCallService {
        void StartCall(string phoneNumber);
    }
}
