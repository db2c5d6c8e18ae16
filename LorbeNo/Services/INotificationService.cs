/*
 * Shows messages either as a titled notification or a short toast.
 */
namespace LorbeNo.Services {
    public interface INotificationService {
        void CreateNotification(string title, string text);
        void ShowToast(string message);
    }
}
