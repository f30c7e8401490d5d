/*
 * Declares one operation that clears every stored cookie.
 */
namespace TelviRen.Interface
{
    public interface IClearCookies
    {
        void ClearAllCookies();
    }
}
