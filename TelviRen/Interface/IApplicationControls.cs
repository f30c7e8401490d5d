/*
 * Declares one operation that closes the running application.
 */
namespace TelviRen.Interface
{
    public interface IApplicationControls
    {
        void CloseApplication();
    }
}
