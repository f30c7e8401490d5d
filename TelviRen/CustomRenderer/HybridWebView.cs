/*
 * Xamarin.Forms view whose bindable Uri and IsDisappearing properties, cookies and callback slots
 * are shared with platform code. On construction it takes its cookies from UserInfo. Callers
 * register a single string action and optional delegates; the Invoke methods fire these only when
 * both the delegate and the argument are non-null. Cleanup clears every callback, so later
 * invocations do nothing. The constants hold command names, method names and a service id as plain
 * strings.
 */
using TelviRen.Objects;
using TelviRen.Objects.Authentication;
using TelviRen.ViewModules;
using System;
using System.Net;
using Xamarin.Forms;

namespace TelviRen.CustomRenderer
{
    public class HybridWebView : View
    {
        /// <summary>
        /// Command names are kebab-case keys. They are const, so their text is compiled into every
        /// caller.
        /// </summary>
        public const string GlobalNamespaceObject = "ZalmelixCreate_ApplePhotosInterop";
        public const string CommandNameNotifyReady = "notify-ready";
        public const string CommandNameRequestThumb = "request-thumb";
        public const string CommandNameRequestThumbForGroup = "request-thumb-group";
        public const string CommandNameRequestImageGroups = "request-image-groups";
        public const string CommandNameRequestImages = "request-images";
        public const string CommandNameCancelRequestThumb = "cancel-request-thumb";
        public const string CommandNameProjectInfoRequestComplete = "project-info-request-complete";
        public const string CommandNameRequestUpload = "request-upload";
        public const string CommandNameRequestHash = "request-hash";
        public const string CommandNameRequestCancelUpload = "request-cancel-upload";
        public const string CommandNameRequestCloseApp = "request-close";
        public const string CommandNameAddedToCart = "added-to-cart";
        public const string CommandNameCanNavigateAway = "can-navigate-away";
        public const string CommandNameSaveProjectInfo = "save-project-info";
        public const string GetRootImageGroupsId = "root-groups";
        public const string CommandNameCheckReceiveRequests = "check-receive-requests";

        /// <summary>
        /// Method names in camelCase, grouped apart from the command names.
        /// </summary>
        public const string MethodReceiveProjectInfo = "receiveProjectInfo";
        public const string MethodReceiveDidHandleCommand = "receiveDidHandleCommand";
        public const string MethodReceiveCheckMethodsCalled = "receiveCheckMethodsCalled";
        public const string MethodReceiveThumbnailRequest = "receiveThumbnailRequest";
        public const string MethodReceiveProjectInfoRequest = "receiveProjectInfoRequest";
        public const string MethodLogError = "logError";
        public const string MethodReceiveUploadProgress = "receiveUploadProgress";
        public const string MethodReceiveHashRequest = "receiveHashRequest";
        public static string MethodRequestToCloseApp = "requestToCloseApp";
        public const string MethodCloseApp = "receiveCloseApp";
        public const string MethodReceiveImageGroups = "receiveImageGroups";
        public const string MethodReceiveImages = "receiveImages";
        public const string MethodReceiveProjectInfoSaved = "receiveProjectInfoSaved";
        public const string MethodReceiveProjectAssetsChanged = "receiveProjectAssetsChanged";

        public const string AndroidServiceId = "AndroidDevice";

        /// <summary>
        /// Default is null, so Uri is null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string));

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly BindableProperty IsDisappearingProperty = BindableProperty.Create(
            propertyName: "IsDisappearing",
            returnType: typeof(bool),
            declaringType: typeof(HybridWebView),
            defaultValue: false);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
        public bool IsDisappearing
        {
            get { return (bool)GetValue(IsDisappearingProperty); }
            set { SetValue(IsDisappearingProperty, value); }
        }
        public CookieContainer Cookies { get; set; }
        /// <summary>
        /// Public field with an empty default, not a bindable property, so changing it raises no
        /// property change.
        /// </summary>
        public string JavascriptFunction = "";

        /// <summary>
        /// Only one callback is held; RegisterAction replaces any earlier one.
        /// </summary>
        private Action<string> action;

        /// <summary>
        /// Public delegate fields, assigned directly by callers and cleared by Cleanup.
        /// </summary>
        public Action<bool> OnCloseWebViewActionRequest;
        public Action<string> OnLoadUrlRequest;
        public Action<string> OnCloseWebViewAndLoadCartRequest;
        public HybridWebView()
        {
            // Cookies are read once, at construction, so later changes to UserInfo do not reach an
            // existing view.
            Cookies = UserInfo.GetAsCookieCollection();
        }
        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }
        public void Cleanup()
        {
            // After this, InvokeAction, InvokeUrlLoadAction and CloseWebViewActionRequest all
            // return without doing anything until new callbacks are set.
            action = null;
            OnCloseWebViewActionRequest = null;
            OnLoadUrlRequest = null;
            OnCloseWebViewAndLoadCartRequest = null;
        }

        public void CloseWebViewActionRequest()
        {
            // Always passes false to the handler.
            OnCloseWebViewActionRequest?.Invoke(false);
        }

        public void InvokeAction(string data)
        {
            // A missing callback or null data is ignored silently; an empty string is still
            // forwarded.
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }
        public void InvokeUrlLoadAction(string url)
        {
            // Same guard as InvokeAction: a missing handler or a null url is ignored.
            if (OnLoadUrlRequest == null || url == null)
            {
                return;
            }
            OnLoadUrlRequest.Invoke(url);
        }
    }
}
