/*
 * Contract for page controllers: the page they own, an initialization hook, opening a modal by
 * page index and URL, and the two closing steps.
 */
using TelviRen.CustomRenderer;
using System.Threading.Tasks;

namespace TelviRen.Interface
{
    public interface IController
    {
        ZalmelixContentPage ContentPage { get; set; }
        void OnControllerInitialized();
        Task ShowModal(int pageIndex, string url);
        Task ClosePage();
        Task HandleClosePage();
    }
}
