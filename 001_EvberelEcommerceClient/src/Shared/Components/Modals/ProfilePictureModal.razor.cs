/*
 * Runs a modal that lets a user set a profile photo either by capturing a frame from the camera or
 * by uploading a JPEG or bitmap file, showing the result as a preview before confirming. Both
 * paths end with _frameUri holding a data URL and _uploadRequest holding the decoded bytes. Script
 * functions reached through IJSRuntime drive the camera and the preview, and _dotnetReference,
 * handed to getFrame and initCroppie, lets script call the JSInvokable ProcessImage and SaveFrame.
 * The view is chosen from _frameUri, _switchCapture and _imageProcessed, so handlers update these
 * and request a render before calling script with element ids. SaveImageAsProfilePicture passes
 * the result out through ValueChanged and then submits the modal.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using SixLabors.ImageSharp;
using System.Text.RegularExpressions;
using TraderX.Core.FilesModule.Shared.Models;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    public class ProfilePictureModal : ModalBase, IAsyncDisposable
    {
        #region injections
        [Inject]
        IEvberelBannerService? _bannerService { get; set; }

        [Inject]
        private BootstrapService? _bootstrapSettings { get; set; }

        [Inject]
        IStringLocalizer<ProfilePictureModal> _localizer { get; set; }

        [Inject]
        IJSRuntime _jsRuntime { get; set; }

        #endregion 

        /// <summary>
        /// ProcessImage and UploadFile replace this whole. SaveFrame overwrites only Content and
        /// ContentType, so the FileName set by the earlier step carries through to the save.
        /// </summary>
        private FileUploadRequest _uploadRequest = new FileUploadRequest();

        /// <summary>
        /// Data URL of the current image, and the switch for the whole render. When it is null or
        /// empty the camera or upload view is shown; any other value shows the image preview.
        /// DiscardFrame sets it to empty to go back.
        /// </summary>
        private string? _frameUri;

        [CascadingParameter] public ModalOptions? Modal { get; set; }

        /// <summary>
        /// True while the camera view is shown. Only SwitchCapture toggles it; CaptureFrame and
        /// DiscardFrame leave it unchanged, so discarding a captured frame returns to the live
        /// camera.
        /// </summary>
        private bool _switchCapture { get; set; }

        /// <summary>
        /// False after ProcessImage or UploadFile, which show the Apply Changes button. SaveFrame
        /// sets it true, which swaps in the question and the Confirm button.
        /// </summary>
        private bool _imageProcessed { get; set; }

        private bool _saving { get; set; }

        /// <summary>
        /// Tracks whether startVideo ran without a matching stopVideo, so SwitchCapture and
        /// DisposeAsync stop the video only when it is running.
        /// </summary>
        private bool _cameraOpened { get; set; }

        private string? _guidanceMessage { get; set; }

        private string? _errorMessage { get; set; }

        /// <summary>
        /// Minimum dimensions from the bootstrap settings. UploadFile rejects smaller files and
        /// also passes these as the bounds to RequestImageFileAsync.
        /// </summary>
        private int _photoHeight { get; set; }
        private int _photoWidth { get; set; }

        /// <summary>
        /// Created once in OnInitializedAsync and passed to getFrame and initCroppie so script can
        /// call the JSInvokable methods; released in DisposeAsync.
        /// </summary>
        private DotNetObjectReference<ProfilePictureModal>? _dotnetReference;

        /// <summary>
        /// Sequence numbers are fixed per call site and must stay unique and unchanged so render
        /// diffing matches elements across renders; new elements need new numbers rather than a
        /// renumbering. The ids videoFeed, currentFrame, capturedImage, saveButton and
        /// discardButton are the strings passed to the script calls below, so renaming one here
        /// means changing it there too.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            if (string.IsNullOrEmpty(_frameUri))
            {
                if (_switchCapture)
                {
                    builder.AddMarkupContent(1, "<div class=\"d-flex justify-content-center align-items-center flex-column\"><div class=\"d-flex rounded-3\"><video class=\"mb-2\" id=\"videoFeed\" width=\"320\" height=\"240\"></video>\n<canvas class=\"d-none\" id=\"currentFrame\" width=\"320\" height=\"240\"></canvas></div></div>\n");
                    builder.OpenElement(2, "div");
                    builder.AddAttribute(3, "class", "d-flex justify-content-center align-items-center mt-4");
                    builder.OpenElement(4, "button");
                    builder.AddAttribute(5, "class", "btn");
                    builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SwitchCapture));
                    builder.AddContent(7, _localizer["Back"].Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(8, "\n");
                    builder.OpenElement(9, "button");
                    builder.AddAttribute(10, "class", "btn btn-evberel-mid");
                    builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CaptureFrame));
                    builder.AddContent(12, _localizer["Capture"].Value);
                    builder.AddMarkupContent(13, " <i class=\"ms-2 bi bi-camera-fill\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "mb-4 d-flex justify-content-center align-items-center");
                    builder.AddContent(16, _guidanceMessage);
                    builder.CloseElement();

                    if (_errorMessage != null)
                    {
                        builder.OpenElement(17, "div");
                        builder.AddAttribute(18, "class", "text-danger text-center mb-5");
                        builder.AddContent(19, _errorMessage);
                        builder.CloseElement();
                    }

                    builder.OpenElement(20, "div");
                    builder.AddAttribute(21, "class", "d-flex justify-content-center align-items-center");
                    builder.OpenElement(22, "button");
                    builder.AddAttribute(23, "class", "btn btn-lg me-3");
                    builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SwitchCapture));
                    builder.AddContent(25, _localizer["Camera"].Value);
                    builder.AddMarkupContent(26, " <i class=\"ms-2 bi bi-camera-fill\"></i>");
                    builder.CloseElement();
                    builder.AddMarkupContent(27, "\n");
                    builder.OpenElement(28, "label");
                    builder.AddAttribute(29, "class", "btn btn-lg btn-evberel-mid d-flex align-items-center");
                    builder.AddAttribute(30, "for", "fileInput");
                    builder.AddAttribute(31, "style", "text-transform: none;");
                    builder.AddContent(32, _localizer["Upload"].Value);
                    builder.AddMarkupContent(33, " <i class=\"ms-2 bi bi-cloud-arrow-up-fill\"></i>\n");
                    // The label's for attribute targets this hidden input by id, so clicking the
                    // Upload label opens the file picker.
                    builder.OpenComponent<InputFile>(34);
                    builder.AddAttribute(35, "id", "fileInput");
                    builder.AddAttribute(36, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, UploadFile));
                    builder.AddAttribute(37, "hidden", true);
                    builder.AddAttribute(38, "accept", ".jpg, .jpeg, .bmp");
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "d-flex justify-content-center align-items-center flex-column");
                builder.OpenElement(41, "div");
                builder.OpenElement(42, "img");
                builder.AddAttribute(43, "id", "capturedImage");
                builder.AddAttribute(44, "src", _frameUri);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                if (_imageProcessed)
                {
                    builder.OpenElement(45, "div");
                    builder.AddAttribute(46, "class", "mt-4 d-flex justify-content-center align-items-center");
                    builder.AddContent(47, _localizer["Do you want to set this as your profile photo?"].Value);
                    builder.CloseElement();
                }

                builder.OpenElement(48, "div");
                builder.AddAttribute(49, "class", "d-flex justify-content-center align-items-center mt-4");
                builder.OpenElement(50, "button");
                builder.AddAttribute(51, "class", "btn");
                builder.AddAttribute(52, "id", "discardButton");
                builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DiscardFrame));
                builder.AddContent(54, _localizer["Discard"].Value);
                builder.CloseElement();

                if (!_imageProcessed)
                {
                    // This button has no .NET click handler; its id is passed to initCroppie
                    // together with the image and discard button ids.
                    builder.OpenElement(55, "button");
                    builder.AddAttribute(56, "class", "btn btn-evberel-mid text-white ms-3");
                    builder.AddAttribute(57, "id", "saveButton");
                    builder.AddContent(58, _localizer["Apply Changes"].Value);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(59, "button");
                    builder.AddAttribute(60, "disabled", _saving);
                    builder.AddAttribute(61, "class", "btn btn-primary text-white ms-3 d-flex");
                    builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveImageAsProfilePicture));
                    if (!_saving)
                    {
                        builder.AddContent(63, _localizer["Confirm"].Value);
                    }
                    else
                    {
                        builder.AddContent(64, _localizer["Saving..."].Value);
                        builder.OpenElement(65, "div");
                        builder.AddAttribute(66, "class", "ps-2");
                        builder.OpenComponent<BubbleSpinner>(67);
                        builder.AddAttribute(68, "Size", BubbleSpinner.SpinnerSize.Small);
                        builder.AddAttribute(69, "ColorClass", "bg-white");
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // GuestProfileEditSettings is dereferenced with no null check, so initialization
            // throws if the bootstrap info lacks it.
            var info = await _bootstrapSettings!.BootstrapInfoWrapper.LazyGet();
            _guidanceMessage = info.GuestProfileEditSettings!.UploadPhotoGuidance;
            _photoHeight = info.GuestProfileEditSettings.PhotoHeight;
            _photoWidth = info.GuestProfileEditSettings.PhotoWidth;
            _dotnetReference = DotNetObjectReference.Create(this);

            _imageProcessed = false;

            // Runs on initialization, ahead of the initCroppie calls made by ProcessImage and
            // UploadFile.
            await _jsRuntime.InvokeVoidAsync("includeCroppie");
        }

        private async Task CaptureFrame()
        {
            // getFrame receives the video and canvas element ids and the .NET reference; a false
            // result shows the camera-access banner.
            var success = await _jsRuntime!.InvokeAsync<bool>("getFrame", "videoFeed", "currentFrame", _dotnetReference);

            if (!success)
                _bannerService!.Open(new BannerRequest(_localizer["Please enable access to the camera and refresh the page to continue"].Value, BannerVariant.Error, 3000));
            
            // The video is stopped whether or not the capture succeeded, while _switchCapture
            // stays true, so a later discard restarts the camera view.
            await _jsRuntime.InvokeVoidAsync("stopVideo");
            _cameraOpened = false;
        }

        private async Task DiscardFrame()
        {
            // Empty rather than null still counts as no image in BuildRenderTree, which brings
            // back the camera or upload view.
            _frameUri = string.Empty;
            _imageProcessed = false;
            // The render is requested before startVideo so the markup with the videoFeed element
            // is queued ahead of the script call.
            StateHasChanged();

            if (_switchCapture)
            {
                await _jsRuntime!.InvokeVoidAsync("startVideo", "videoFeed");
                _cameraOpened = true;
            }
        }

        /// <summary>
        /// Builds the payload from the current data URL and _uploadRequest, hands it to
        /// ValueChanged and then submits the modal. Modal must be supplied as a cascading
        /// parameter. FileName is assumed set, which holds after ProcessImage or UploadFile.
        /// </summary>
        public async Task SaveImageAsProfilePicture()
        {
            _saving = true;

            var outputToSave = new FileUploadInfo
            {
                Base64ToSave = _frameUri!,
                FileName = _uploadRequest.FileName!,
                ContentType = _uploadRequest.ContentType,
                Data = _uploadRequest.Content
            };

            _saving = false;

            await ValueChanged.InvokeAsync(outputToSave);
            Modal!.Submit();
        }

        /// <summary>
        /// Called from script through _dotnetReference with a data URL. It marks the image as
        /// processed so the preview offers Confirm, and replaces the bytes and content type in
        /// _uploadRequest while keeping its FileName. The content type becomes image/jpeg whatever
        /// type the earlier upload had.
        /// </summary>
        [JSInvokable]
        public void SaveFrame(string dataUrl)
        {
            _frameUri = dataUrl;
            _imageProcessed = true;
            StateHasChanged();

            // This regex accounts for everything that comes before the base64 string since we have one that comes with a text and another that doesnt
            var base64Data = Regex.Match(dataUrl, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"].Value;
            // For "data:image/jpeg;base64,AAAA" the type group takes "jpeg;base64" up to the first
            // comma and the data group takes "AAAA", which is decoded into Content.
            // Convert.FromBase64String throws FormatException if the rest of the string is not
            // valid base64.
            var content = Convert.FromBase64String(base64Data);

            _uploadRequest.Content = content;
            _uploadRequest.ContentType = "image/jpeg";
        }

        /// <summary>
        /// Called from script with a data URL for a camera frame. It starts a fresh upload request
        /// with image/jpeg and a name of "profile-" followed by the day, month and two-digit year,
        /// and leaves _imageProcessed false. The render is requested before initCroppie so the
        /// preview markup carrying the ids passed to it is queued first.
        /// </summary>
        [JSInvokable]
        public async Task ProcessImage(string dataUrl)
        {
            _frameUri = dataUrl;

            var base64Data = Regex.Match(dataUrl, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"].Value;
            var content = Convert.FromBase64String(base64Data);

            _uploadRequest = new FileUploadRequest { Content = content, ContentType = "image/jpeg", FileName = $"profile-{DateTimeOffset.Now:ddMMyy}" };
            StateHasChanged();
            await _jsRuntime.InvokeVoidAsync("initCroppie", "capturedImage", "saveButton", "discardButton", _dotnetReference);
        }

        /// <summary>
        /// Checks a picked file in order (size, then dimensions, then format) and stops at the
        /// first failure with _errorMessage set. A file that passes is fitted within the photo
        /// bounds and shown as a preview data URL.
        /// </summary>
        private async Task UploadFile(InputFileChangeEventArgs e)
        {
            _errorMessage = null;
            var imageFile = e.File;

            var MAX_FILE_SIZE = 5;

            // 5 * 1000 * 1024 = 5,120,000 bytes. A file of exactly that size is rejected because
            // the check uses >=.
            var maxSizeInBytes = MAX_FILE_SIZE * 1000 * 1024;

            if (imageFile.Size >= maxSizeInBytes)
            {
                // Size / 1000 is integer division before the decimal division. For example,
                // 6,000,000 bytes gives 6000 / 1024 = 5.859375, shown as "5.86".
                var currentImageFileSize = Convert.ToDecimal(imageFile.Size / 1000) / 1024;
                _errorMessage = _localizer!["Image's have to be smaller than {0}MB. The current image is {1}MB", MAX_FILE_SIZE,currentImageFileSize.ToString("0.##")];
                return;
            }

            var imageInfo = await Image.IdentifyAsync(imageFile.OpenReadStream(maxSizeInBytes));

            // Either dimension below its minimum rejects the file. With a minimum height of 400
            // and width of 300, a 350-pixel-high image fails here however wide it is.
            if (imageInfo != null && (imageInfo.Height < _photoHeight || imageInfo.Width < _photoWidth))
            {
                _errorMessage = _localizer!["Photo with a height less than {0} pixels or width less than {1} pixels will be rejected. Any photo with a height/width greater than that will be shrunk and cropped.", _photoHeight, _photoWidth];
                return;
            }

            // The content type is checked after dimensions. A format the image library does not
            // know identifies as null and gets this message too.
            if (imageInfo == null || !IsValidImageContentType(imageFile.ContentType))
            {
                _errorMessage = _localizer!["Images need to be a jpeg (jpg) or bitmap (bmp). Current file type: {0}", imageFile.ContentType];
                return;
            }

            using (var reader = new MemoryStream(maxSizeInBytes))
            {
                // RequestImageFileAsync produces a copy in the same content type that fits within
                // _photoWidth by _photoHeight and keeps the aspect ratio. It is read through a
                // second stream capped at the size limit and copied into a MemoryStream whose
                // initial capacity is that limit.
                await (await imageFile.RequestImageFileAsync(imageFile.ContentType, _photoWidth, _photoHeight)).OpenReadStream(maxSizeInBytes)
                    .CopyToAsync(reader);

                var fileType = imageFile.ContentType;
                var imageData = reader.ToArray();
                // The data URL uses the browser-reported content type, which
                // IsValidImageContentType has already limited to image/jpeg or image/bmp.
                var imageString = $"data:{fileType};base64,{Convert.ToBase64String(imageData)}";
                _frameUri = imageString;

                // Keeps the original file name, unlike the camera path, which generates one.
                _uploadRequest = new FileUploadRequest { Content = imageData, ContentType = fileType, FileName = imageFile.Name };
                StateHasChanged();
                await _jsRuntime.InvokeVoidAsync("initCroppie", "capturedImage", "saveButton", "discardButton", _dotnetReference);
            }
        }

        /// <summary>
        /// The comparison ignores case under the current culture, so "IMAGE/JPEG" passes;
        /// "image/jpg" or an empty type does not.
        /// </summary>
        private bool IsValidImageContentType(string contentType) => string.Equals(contentType, "image/jpeg", StringComparison.CurrentCultureIgnoreCase) || string.Equals(contentType, "image/bmp", StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// Toggles between the camera view and the picker view and clears any upload error. The
        /// render is requested before startVideo so the videoFeed markup is queued first. stopVideo
        /// runs only if the camera is open, so switching back after CaptureFrame has stopped it
        /// does not stop it again.
        /// </summary>
        private async Task SwitchCapture()
        {
            _errorMessage = null;
            _switchCapture = !_switchCapture;
            StateHasChanged();

            if (_switchCapture)
            {
                await _jsRuntime!.InvokeVoidAsync("startVideo", "videoFeed");
                _cameraOpened = true;
            }

            if (!_switchCapture && _cameraOpened)
            {
                await _jsRuntime!.InvokeVoidAsync("stopVideo");
                _cameraOpened = false;
            }
        }

        /// <summary>
        /// Releases the .NET reference and stops a running camera. If the modal closes while the
        /// camera view is showing, this is the only place the video is stopped.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _dotnetReference?.Dispose();

            if (_cameraOpened)
                await _jsRuntime!.InvokeVoidAsync("stopVideo");
        }
    }
}
