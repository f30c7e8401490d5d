/*
 * Declares one operation that raises a notification with a title and message.
 */
namespace TelviRen.Interface
{
    public interface INotification
    {
        void CreateNotification(string title, string message);
    }
}
