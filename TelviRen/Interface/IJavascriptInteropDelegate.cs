/*
 * Callbacks that a web page's script bridge raises into native code. They cover raw messages,
 * readiness for a project, thumbnail, image-group and image requests, upload and upload
 * cancellation, project info completion and saving, cart additions, whether navigation away is
 * allowed, and requests to close the app.
 */
using TelviRen.Objects.Custom;

namespace TelviRen.Interface
{
    public interface IJavascriptInteropDelegate
    {
        void UserContentController(string jsonStr);
        void JavascriptInteropOnReady(string projectId);
        void JavascriptInteropOnRequestThumb(string assetId, long maxSize, bool isGroup, bool isHighQuality, bool doCancelRequest);
        void JavascriptInteropOnRequestImageGroups();
        void JavascriptInteropOnRequestImages(string groupId);
        void JavascriptInteropOnProjectInfoRequestComplete(ZalmelixDictionary<string, object> projectInfo);
        void JavascriptInteropOnRequestUpload(string assetId, string uploadUrl);
        void JavascriptInteropOnRequestCancelUpload(string assetId);
        void JavascriptInteropOnRequestCloseApp(string url);
        void JavascriptInteropOnAddedToCart(string cartId);
        void JavascriptInteropOnCanNavigateAway(bool canNavigateAway);
        void JavascriptInteropOnSaveProjectInfo(ZalmelixDictionary<string, object> projectInfo);
    }
}
