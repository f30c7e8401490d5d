/*
 * Bridges a web page and the native app. JSON messages from the page arrive in
 * UserContentController, which reads a "command" name and a "payload" object and sends each to one
 * handler through HandleCommand. Handlers load projects from ZalmelixDB, albums, images and
 * thumbnails from the lazily resolved IAssetHelper, or upload files through HttpService. They
 * reply by invoking CallMethodActionRequest with a page function name and a JSON string, so the
 * host must assign that delegate before any command arrives. Several handlers are async void, so
 * their replies may arrive after UserContentController has already returned.
 */
using Xamarin.Forms;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Zalmelix.Shared.Images;
using Zalmelix.Shared.Project;
using Zalmelix.Services;
using TelviRen.Util;
using static TelviRen.Objects.AlbumPage;
using TelviRen.Objects.Collection;
using TelviRen.Objects.Custom;
using Zalmelix.Shared;
using TelviRen.Interface;
using TelviRen.Mock;
using Newtonsoft.Json;
using TelviRen.ViewModules;
using TelviRen.Objects;
using TelviRen.Services;

namespace TelviRen.Module
{
    public class JavascriptInterop : TelviRen.Interface.IJavascriptInteropDelegate
    {
        /// <summary>
        /// Cached helper, filled from DependencyService the first time AssetHelper is read and
        /// reused after that.
        /// </summary>
        private IAssetHelper _assetHelper;
        private IAssetHelper AssetHelper
        {
            get
            {
                if (_assetHelper == null)
                    _assetHelper = DependencyService.Get<IAssetHelper>();

                return _assetHelper;
            }
        }

        /// <summary>
        /// Holds the most recently constructed instance, since every constructor call overwrites
        /// it; the iOS thumbnail callback replies through it rather than through this.
        /// </summary>
        public static JavascriptInterop Instance;

        public JavascriptInterop()
        {
            Instance = this;
        }

        public Action CloseWebViewActionRequest { get; set; }
        /// <summary>
        /// Reply channel to the page. Its arguments are the page function name, a JSON argument
        /// string, a description text and an optional string callback, and every reply in this
        /// class goes through it.
        /// </summary>
        public Action<string, string, string, Action<string>> CallMethodActionRequest;

        public void UserContentController(string jsonStr)
        {
            // Empty input is dropped without any report or reply.
            if (string.IsNullOrEmpty(jsonStr)) return;

            var jObject = Newtonsoft.Json.Linq.JObject.Parse(jsonStr);

            if (jObject == null) return;

            // The command must be a top-level string field named "command"; a missing or empty one
            // drops the message silently, before the try block.
            var command = Newtonsoft.Json.Linq.Extensions.Value<string>(jObject.GetValue("command"));

            if (string.IsNullOrEmpty(command)) return;

            try
            {
                var payloadObject = jObject.GetValue("payload");
                // A missing payload becomes an empty dictionary, so HandleCommand and the lambdas
                // below never receive null.
                var payload = payloadObject != null ? payloadObject.ToObject<ZalmelixDictionary<string, object>>() : new ZalmelixDictionary<string, object>();

                switch (command)
                {
                    case "notify-ready":
                        // Each case wraps its handler in a lambda so that HandleCommand can skip
                        // it in test mode and only acknowledge the command.
                        HandleCommand(command, payload, () =>
                        {
                            // The project id stays a string here; JavascriptInteropOnReady decides
                            // whether it is empty, numeric or neither.
                            JavascriptInteropOnReady(payload.Get<string>("projectId"));
                        });
                        break;

                    // The three thumbnail commands share one lambda, and two flags are derived
                    // from the command name. For example, "request-thumb-group" gives isGroup true
                    // and cancel false, so JavascriptInteropOnRequestThumb returns at once and
                    // only "request-thumb" produces a thumbnail reply.
                    case "cancel-request-thumb":
                    case "request-thumb-group":
                    case "request-thumb":
                        HandleCommand(command, payload, () =>
                        {
                            var assetId = payload.Get<string>("id");
                            var maxSize = payload.Get<long>("maxSize");
                            var highQuality = payload.Get<bool>("highQuality");

                            JavascriptInteropOnRequestThumb(assetId, maxSize, command == "request-thumb-group", highQuality, command == "cancel-request-thumb");
                        });
                        break;

                    case "request-image-groups":
                        HandleCommand(command, payload, () =>
                        {
                            JavascriptInteropOnRequestImageGroups();
                        });
                        break;

                    case "request-images":
                        HandleCommand(command, payload, () =>
                        {
                            JavascriptInteropOnRequestImages(payload.Get<string>("groupId"));
                        });
                        break;

                    case "project-info-request-complete":
                        HandleCommand(command, payload, () =>
                        {
                            JavascriptInteropOnProjectInfoRequestComplete(payload);
                        });
                        break;

                    case "request-upload":
                        HandleCommand(command, payload, () =>
                        {
                            JavascriptInteropOnRequestUpload(payload.Get<string>("id"), payload.Get<string>("uploadUrl"));
                        });
                        break;

                    case "request-hash":
                        HandleCommand(command, payload, () =>
                        {
                            JavascriptInteropOnRequestHash(payload.Get<string>("id"), payload.Get<string>("type"));
                        });
                        break;

                    case "request-cancel-upload":
                        HandleCommand(command, payload, () =>
                        {
                            JavascriptInteropOnRequestCancelUpload(payload.Get<string>("id"));
                        });
                        break;

                    case "check-receive-requests":
                        HandleCommand(command, payload, () =>
                        {
                            // Replies with the fixed list of page function names built in
                            // SendCheckMethodsCalled.
                            SendCheckMethodsCalled();
                        });
                        break;

                    case "request-close":
                        HandleCommand(command, payload, () =>
                        {
                            JavascriptInteropOnRequestCloseApp(payload.Get<string>("url"));
                        });
                        break;

                    case "added-to-cart":
                        HandleCommand(command, payload, () => {
                            JavascriptInteropOnAddedToCart(payload.Get<string>("cartId"));
                        });
                        break;

                    case "can-navigate-away":
                        HandleCommand(command, payload, () => {
                            JavascriptInteropOnCanNavigateAway(payload.Get<bool>("canNavigateAway"));
                        });
                        break;

                    case "save-project-info":
                        HandleCommand(command, payload, () => {
                            JavascriptInteropOnSaveProjectInfo(payload);
                        });
                        break;

                    default:
                        // Unknown commands are reported to CrashService together with the payload,
                        // and nothing is sent back to the page.
                        TelviRen.Services.CrashService.Error(new Exception(string.Format("invaild request call {0}", command)), payload?.ToStringStringDictionary());
                        break;
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from payload conversion and from the synchronous part of a
                // handler and reports them with the raw JSON; an async void handler's failures
                // after its first await do not reach this block.
                TelviRen.Services.CrashService.Error(new Exception(string.Format("UserContentController.Error {0}", ex.Message)), new ZalmelixDictionary<string, object>().AddAsNew("jsonObject", jsonStr)?.ToStringStringDictionary());
            }
        }

        /*JAVASCRIPT CALLED FROM APPLICATION*/
        public void SendCheckMethodsCalled()
        {
            // Names of page-side functions, sent to the page as a JSON array under "methods".
            string[] functions = { "receiveProjectInfoRequest", "logError", "receiveUploadProgress", "receiveCheckMethodsCalled", "receiveProjectInfo", "receiveDidHandleCommand", "receiveThumbnailRequest", "receiveImages", "receiveImageGroups", "receiveProjectInfoSaved" };

            CallMethodActionRequest("receiveCheckMethodsCalled", new ZalmelixDictionary<string, object>().AddAsNew("methods", functions).ToJsonString(), "Sending check methods called", null);
        }

        public void HandleCommand(string command, ZalmelixDictionary<string, object> payload, Action action = null)
        {
            // Any payload containing the key "isTestMode", whatever its value, replaces the real
            // action with a receiveDidHandleCommand acknowledgement; otherwise the action runs,
            // and a null action does nothing.
            if (payload != null && payload.ContainsKey("isTestMode"))
                DidHandleCommand(command);
            else
            {
                action?.Invoke();
            }
        }

        private void DidHandleCommand(string command)
        {
            // Sends the command name back, so the page can see which command was dispatched
            // without any real work being done.
            CallMethodActionRequest("receiveDidHandleCommand", new ZalmelixDictionary<string, object>().AddAsNew("commandName", command).ToJsonString(), "Sending receive handle command", null);
        }

        public void JavascriptInteropOnCanNavigateAway(bool canNavigateAway)
        {
            // Only stores the flag on App; nothing is sent back to the page.
            App.CanNavigateAway = canNavigateAway;
        }

        public async void JavascriptInteropOnReady(string id)
        {
            ProjectInfo projectInfo = null;

            // There are three outcomes. An empty id gives a new ProjectInfo; a numeric id loads
            // from ZalmelixDB and falls back to a new ProjectInfo if nothing is found; a
            // non-numeric id such as "abc" fails TryParse and leaves projectInfo null.
            if (string.IsNullOrEmpty(id))
                projectInfo = new ProjectInfo();
            else
                if (int.TryParse(id, out int projectId))
                {
                    var projectData = await ZalmelixDB.GetProject(projectId);
                    if (projectData != null)
                        projectInfo = projectData.ConvertFromProjectDataToProjectInfo();
                    else
                        projectInfo = new ProjectInfo();
                }

            // The null fallback covers the non-numeric case, so the page always receives a project
            // dictionary; the error callback does nothing.
            CallMethodActionRequest("receiveProjectInfo", (projectInfo ?? new ProjectInfo()).Dictionary().ToJsonString(), "Sending project info", (error) =>
            {
            });
        }

        public async void JavascriptInteropOnRequestImages(string groupId)
        {
            // The page object is created before the lookup, so receiveImages is sent even when the
            // lookup fails, carrying only the group id and no content.
            var imagePage = new ImagePage(groupId);

            // "root-groups" is a reserved group id that asks for the album list instead of the
            // images of one album.
            if (groupId == "root-groups")
            {
                var result = await AssetHelper.GetAlbums(groupId, int.MaxValue, 0);

                if (result.Success)
                {
                    imagePage.AddAlbums(result.AlbumAssets);
                }
                else
                {
                    // Permission failures are recognised by a substring of ErrorMessage and
                    // forwarded to the page's logError. Other failures go to CrashService with the
                    // group id and the app's permission and user state.
                    if (result.ErrorMessage.Contains("have permissions set up"))
                        CallMethodActionRequest("logError", new ZalmelixDictionary<string, object>().AddAsNew("message", result.ErrorMessage).ToJsonString(), "Failed request", null);
                    else
                        CrashService.Error(result.Exception, new ZalmelixDictionary<string, object>().AddAsNew("groupId", groupId).AddAsNew("function", "GetAlbums").AddAsNew("PermissionsApproved", App.PermissionsApproved).AddAsNew("IsGuestUser", App.IsGuestUser).AddAsNew("Username", App.Username).AddAsNew("IsAuthenticationCallBusy", App.IsAuthenticationCallBusy)?.ToStringStringDictionary());
                }
            }
            else
            {
                var result = await AssetHelper.GetAlbum(groupId, int.MaxValue, 0);

                if (result.Success)
                {
                    imagePage.AddImages(result.ImageList);
                }
                else
                {
                    CrashService.Error(result.Exception, new ZalmelixDictionary<string, object>().AddAsNew("groupId", groupId).AddAsNew("function", "GetAlbum - Images").AddAsNew("PermissionsApproved", App.PermissionsApproved).AddAsNew("IsGuestUser", App.IsGuestUser).AddAsNew("Username", App.Username).AddAsNew("IsAuthenticationCallBusy", App.IsAuthenticationCallBusy)?.ToStringStringDictionary());
                }
            }

            // Always sent, whether the albums or images were added or not.
            CallMethodActionRequest("receiveImages", imagePage?.Dict?.ToJsonString(), "Sending Images request", null);
        }

        /// <summary>
        /// Produces at most one progress JSON string from Statics, either complete or error, and
        /// sends it through SendUploadProgress; if no string is produced, nothing is sent.
        /// </summary>
        public async void JavascriptInteropOnRequestUpload(string assetId, string uploadUrl)
        {
            string progress = null;

            try
            {
                // Android uploads the file found at the asset's Location; iOS uploads the JPEG
                // data handed to the GetJpedBase64 callback.
                if (DeviceDetails.IsAndroid())
                {
                    var imageDetails = await AssetHelper.GetImageDetails(assetId);
                    //Android image
                    if (imageDetails == null || string.IsNullOrEmpty(imageDetails.Location))
                    {
                        CrashService.Error(new Exception("null or empty image object"), new ZalmelixDictionary<string, object>().AddAsNew("message", "Unable to find image")
                             .AddAsNew("assetId", assetId).AddAsNew("path", imageDetails?.Location).ToStringStringDictionary());

                        progress = Statics.UploadErrorObject(assetId, "Sorry, we're unable to find or access the image you'd like to upload.");
                    }
                    else
                    {
                        //Upload
                        var responseForAndroid = await HttpService.UploadImageAsync(AssetHelper, imageDetails, uploadUrl, true);
                        // The response body is read as a string, and an empty body is reported to
                        // the page as a missing image.
                        var responseStrForAndroid = await responseForAndroid.Content.ReadAsStringAsync();

                        if (!string.IsNullOrEmpty(responseStrForAndroid))
                        {
                            // The Success field decides between complete and error; on success the
                            // Imageid and AutoOrientRotation values are passed on to the page.
                            var uploadResponseForAndroid = UploadResponse.FromJsonString<UploadResponse>(responseStrForAndroid);

                            if (uploadResponseForAndroid.Success)
                                progress = Statics.UploadCompleteObject(assetId, uploadResponseForAndroid.Imageid, uploadResponseForAndroid.AutoOrientRotation);
                            else
                                progress = Statics.UploadErrorObject(assetId, "Invalid response from uploader");
                        }
                        else
                            progress = Statics.UploadErrorObject(assetId, "Please verify that the image you're trying to upload exists.");
                    }
                }
                else
                {
                    //iOS image
                    Task iosUpload = Task.CompletedTask;
                    // The callback replaces iosUpload with the running upload. If the callback
                    // never runs, iosUpload stays completed, progress stays null and no progress
                    // is sent.
                    await AssetHelper.GetJpedBase64(assetId, -1, true, true, (data, id, maxSize, highRes) => iosUpload = Task.Run(async () =>
                    {
                        var response = await HttpService.IOSUploadImageAsync(assetId, data, uploadUrl, true);
                        var responseStr = await response.Content.ReadAsStringAsync();

                        if (!string.IsNullOrEmpty(responseStr))
                        {
                            var uploadResponse = UploadResponse.FromJsonString<UploadResponse>(responseStr);

                            if (uploadResponse.Success)
                                progress = Statics.UploadCompleteObject(assetId, uploadResponse.Imageid, uploadResponse.AutoOrientRotation);
                            else
                                progress = Statics.UploadErrorObject(assetId, "Invalid response from uploader");
                        }
                        else
                            progress = Statics.UploadErrorObject(assetId, "Please verify that the image you're trying to upload exists.");
                    }));
                    // The upload runs from the callback; its result is awaited before the progress
                    // is sent.
                    await iosUpload;
                }
            }
            catch (Exception ex)
            {
                // Failures from either path land here, including those raised inside the iOS
                // Task.Run, which surface through await iosUpload. The image details are fetched
                // again only to add them to the report, and ex.Message becomes the error text sent
                // to the page.
                CrashService.Error(ex, new ZalmelixDictionary<string, object>().AddAsNew("message", "Unable to find image")
                    .AddAsNew("assetId", assetId).AddAsNew("image", (await AssetHelper.GetImageDetails(assetId))?.ToJsonString()).ToStringStringDictionary());

                progress = Statics.UploadErrorObject(assetId, ex.Message);
            }

            if (!string.IsNullOrEmpty(progress))
                SendUploadProgress(progress);
        }

        /// <summary>
        /// The hash is computed only on Android, as SHA-256 of the file at the asset's Location.
        /// </summary>
        private void JavascriptInteropOnRequestHash(string assetId, string type)
        {
            string hash = null;

            //android only
            if (DeviceDetails.IsAndroid())
            {
                // Waits synchronously for the lookup, so this method returns only after the hash
                // has been computed or skipped.
                var imageDetails = AssetHelper.GetImageDetails(assetId).Result;
                //Android image
                if (imageDetails != null && !string.IsNullOrEmpty(imageDetails.Location))
                    hash = HashUtil.GetSha256HashOfFile(imageDetails.Location);
            }

            // On iOS, or when no file location is found, hash stays null and SendRequestHash sends
            // an empty string in its place.
            SendRequestHash(hash, assetId);
        }

        public void JavascriptInteropOnRequestThumb(string assetId, long maxSize, bool isGroup, bool isHighQuality, bool doCancelRequest)
        {
            // Group and cancel requests produce no reply at all.
            if (isGroup || doCancelRequest) return;

            // Both branches build the same ImagePayload; the iOS branch replies through the static
            // Instance instead of this.
            if (DeviceDetails.IsIOS())
            {
                //iOS image
                AssetHelper.GetJpedBase64(assetId, maxSize, isHighQuality, false, (data, id, size, highQua) =>
                {
                    // Id, MaxSize and HighQuality come from the request captured in the closure,
                    // not from the callback's own arguments, and the data is cast to string as the
                    // Base64Url.
                    var thumb = new ImagePayload()
                    {
                        Id = assetId,
                        MaxSize = maxSize,
                        HighQuality = isHighQuality,
                        Base64Url = (string)data
                    };

                    Instance.CallMethodActionRequest("receiveThumbnailRequest", thumb.ToJsonString(), "Sending thumbnail request", null);
                });
            }
            else
            {
                AssetHelper.GetJpedBase64(assetId, maxSize, isHighQuality, false, (data, id, size, highQua) =>
                {
                    var thumb = new ImagePayload()
                    {
                        Id = assetId,
                        MaxSize = maxSize,
                        HighQuality = isHighQuality,
                        Base64Url = (string)data
                    };

                    CallMethodActionRequest("receiveThumbnailRequest", thumb.ToJsonString(), "Sending thumbnail request", null);
                });
            }
        }

        public async void JavascriptInteropOnSaveProjectInfo(ZalmelixDictionary<string, object> projectInfo)
        {
            // Without permissions the page receives projectId "-1" and the name "SaveError" along
            // with a permission message.
            if (App.PermissionsApproved)
            {
                // With permissions granted, a null or empty dictionary sends no reply.
                if (projectInfo != null && projectInfo.Count > 0)
                {
                    var newProjectInfo = new ProjectInfo()
                    {
                        Project = projectInfo
                    };

                    // A returned id of 0 is treated as a failed save, and the page still receives
                    // "0" as the id together with the error text.
                    var id = await ZalmelixDB.SaveProject(newProjectInfo);

                    if (id == 0)
                        SendProjectInfoRequest(id.ToString(), newProjectInfo.ProjectName, "Error saving project, please try again");
                    else
                        SendProjectInfoRequest(id.ToString(), newProjectInfo.ProjectName, "");
                }
            }
            else
                SendProjectInfoRequest("-1", "SaveError", "File access permissions are not enabled.");
        }

        public void SendProjectInfoRequest(string projectId, string projectName, string errorMessage)
        {
            // A null message becomes empty, so the page always receives a string.
            errorMessage = errorMessage ?? "";

            // An empty projectId sends receiveCloseApp with the id and name instead of a save
            // result. The callers in this class always pass a non-empty id, such as "-1" or the
            // saved id.
            if (string.IsNullOrEmpty(projectId))
            {
                CallMethodActionRequest("receiveCloseApp", new ZalmelixDictionary<string, object>().AddAsNew("projectId", projectId).AddAsNew("projectName", projectName).ToJsonString(), "Sending project data request", null);
            }
            else
            {
                CallMethodActionRequest("receiveProjectInfoSaved", new ZalmelixDictionary<string, object>().AddAsNew("projectId", projectId).AddAsNew("errorMessage", errorMessage).ToJsonString(), "Sending Project Info Saved", null);
            }
        }

        public void SendCloseApp(string url)
        {
            // Sends the same message as JavascriptInteropOnRequestCloseApp; only the description
            // text differs.
            CallMethodActionRequest("receiveCloseApp", new ZalmelixDictionary<string, object>().AddAsNew("url", url).ToJsonString(), "Sending close app", null);
        }

        public void SendUploadProgress(string progress)
        {
            // The progress string is already JSON built by Statics, so it is passed on unchanged.
            CallMethodActionRequest("receiveUploadProgress", progress, "Sending upload progress", null);

        }

        private void SendRequestHash(string hash, string assetId)
        {
            // A null hash is sent as an empty string, so the "hash" key is always present.
            CallMethodActionRequest("receiveHashRequest", new ZalmelixDictionary<string, object>().AddAsNew("hash", hash != null ? hash : string.Empty).AddAsNew("id", assetId).ToJsonString(), "Sending hash request", null);
        }

        public void LogError(string message)
        {
            // The message both goes to CrashService and is forwarded to the page's logError
            // function.
            TelviRen.Services.CrashService.Error(new Exception("JavascriptInterop LogError"), new ZalmelixDictionary<string, object>().AddAsNew("Message", message)?.ToStringStringDictionary());
            CallMethodActionRequest("logError", new ZalmelixDictionary<string, object>().AddAsNew("message", message).ToJsonString(), "Logging Error", null);
        }

        public void JavascriptInteropOnAddedToCart(string cartId)
        {
            // Adds one to the shared cart count for each call; cartId is not used.
            TelviRen.Objects.Authentication.UserInfo.CartInfo.TotalQty += 1;
        }

        public void JavascriptInteropOnRequestCancelUpload(string assetId)
        {
            // Cancellation is keyed only by the asset id.
            HttpService.CancelRequest(assetId);
        }

        public void JavascriptInteropOnRequestCloseApp(string url)
        {
            CallMethodActionRequest("receiveCloseApp", new ZalmelixDictionary<string, object>().AddAsNew("url", url).ToJsonString(), "", null);
        }

        /// <summary>
        /// Empty handler: the command produces no reply except the test-mode acknowledgement.
        /// </summary>
        public void JavascriptInteropOnProjectInfoRequestComplete(ZalmelixDictionary<string, object> projectInfo)
        {
        }

        /// <summary>
        /// Empty handler: the command produces no reply except the test-mode acknowledgement.
        /// </summary>
        public void JavascriptInteropOnRequestImageGroups()
        {
        }
    }
}
