/*
 * Blazor account page that lists the signed-in guest's unsigned waivers and a paged list of signed
 * ones, and lets the guest sign, review or email a signing link for a waiver. Setup loads
 * bootstrap info and the user profile and builds the signee used for signing. Only under an
 * in-process JS runtime does it hook the activity monitor and location changes and load the first
 * signed page; otherwise it just marks the monitor as loading. Signing and reviewing open the same
 * modal and can both end in a signed-copy email through HandleWaiverCopyEmailSending. The scroll
 * offset is captured on click and restored after each render, and Dispose removes the event hooks
 * added at setup.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.Account.Components;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using Microsoft.JSInterop;
using TraderX.Core.SearchReaderPattern;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account;

[Authorize]
[Layout(typeof(Shared.Layouts.AccountLayout))]
[Route("/account/overview/waivers")]
public partial class Waivers : IDisposable
{
    [Inject] private IEvberelBannerService _bannerService { get; set; }
    [Inject] private IEvberelModalService _evberelModalService { get; set; }
    [Inject] private ICheckoutWaiverApi _checkoutWaiverApi { get; set; }
    [Inject] private IAccountWaiverApi _accountWaiverApi { get; set; }
    [Inject] private IJSRuntime _jsRuntime { get; set; }
    [Inject] private IStringLocalizer<Waivers> _localizer { get; set; }
    [Inject] private BootstrapService _bootstrapService { get; set; }
    [Inject] private UserService _userService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    public Dictionary<string, StringValues> QueryParams { get; set; }

    public string PageAbsolutePath { get; set; }

    private List<WaiverListInfo> _unsignedWaivers { get; set; }

    private SearchResult<WaiverListInfo> _signedWaivers { get; set; }

    /// <summary>
    /// The signed-waiver search runs through this monitor, and its Changed event is wired to
    /// StateHasChanged under an in-process runtime so loading state shows on screen.
    /// </summary>
    private ActivityMonitor _waiversMonitor = new ActivityMonitor();

    /// <summary>
    /// Zero-based page index, while the "page" query value is one-based: page=3 gives 2, which
    /// becomes Skip 20 in the search.
    /// </summary>
    private int _currentSignedWaiversPage = 0;

    private WaiverSignee _currentAuthenticatedGuestWaiverSignee;

    /// <summary>
    /// Maps a signing permission to a localized label, and any value not listed yields an empty
    /// string.
    /// </summary>
    private string WaiverSigningPermissionMessage(WaiverSigningPermission p)
    =>
    p switch
    {
        WaiverSigningPermission.MustSign => _localizer["You must sign this"],
        WaiverSigningPermission.MaySign => _localizer["You may sign this"],
        WaiverSigningPermission.CannotSign => _localizer["You cannot sign this"],

        _ => string.Empty
    };

    protected override async Task OnInitializedAsync()
    {
        await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        var simpleGuestProfile = await _userService.UserProfile.LazyGet();

        _currentAuthenticatedGuestWaiverSignee = new WaiverSignee(simpleGuestProfile, false);

        // Only an in-process runtime subscribes to events and searches signed waivers here, and in
        // the other case the monitor is left flagged as loading.
        if (_jsRuntime is IJSInProcessRuntime)
        {
            var uriObj = new Uri(_navigationManager.Uri);
            // Stored so HandleLocationChanged can ignore navigations to any other path.
            PageAbsolutePath = uriObj.AbsolutePath;

            _waiversMonitor.Changed += StateHasChanged;
            _navigationManager.LocationChanged += HandleLocationChanged;
            // Called directly with null arguments to load the signed list for the current URL; the
            // handler never reads them.
            HandleLocationChanged(null, null);
        }
        else
        {
            _waiversMonitor.IsLoading = true;
        }


        // Unsigned waivers load in both branches, after the signed search has been started.
        _unsignedWaivers = await _accountWaiverApi.GetUnsignedWaivers();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Serves both as the LocationChanged handler and as a direct reload of the signed list after
    /// signing.
    /// </summary>
    private async void HandleLocationChanged(object sender, LocationChangedEventArgs? e)
    {
        var uriObj = new Uri(_navigationManager.Uri);
        if (!string.Equals(uriObj.AbsolutePath, PageAbsolutePath, StringComparison.InvariantCultureIgnoreCase))
        {
            return;
        }

        // A missing or non-numeric page value keeps the previous index, and page=0 or a negative
        // value clamps to 0.
        if (QueryHelpers.ParseQuery(new Uri(_navigationManager.Uri).Query)
                .TryGetValue("page", out var currentPageValue))
        {
            if (int.TryParse(currentPageValue.ToString(), out var currentPage))
            {
                _currentSignedWaiversPage = Math.Max(0, currentPage - 1);
            }
        }

        // Fetches ten signed waivers per page, skipping ten for each earlier page.
        var findGuestWaivers = await _waiversMonitor.RunTask(_accountWaiverApi.SearchSignedWaivers(
            new SearchReaderRequest()
            {
                Take = 10,
                Skip = _currentSignedWaiversPage * 10
            }));

        _signedWaivers = findGuestWaivers;

        // Needed because this can run from a navigation event rather than from Blazor's own event
        // handling.
        StateHasChanged();
    }

    /// <summary>
    /// Signing flow: fetches the waiver details, opens the sign modal with the current signee, and
    /// goes on only when the modal returns a result whose type is exactly WaiverSignDetails.
    /// </summary>
    private async Task WaiverReviewAndSign(WaiverListInfo waiverListInfo)
    {
        var waiverSignDetails = await _checkoutWaiverApi.GetCheckoutWaiver(waiverListInfo.Id);

        var modalResult = await _evberelModalService.Open(new ModalRequest(
            typeof(Checkout.Components.WaiverSignModal),
            preload: true,
            autoClose: true,
            new Dictionary<string, object?>()
            {
                { "WaiverSignDetails", waiverSignDetails },
                { "WaiverSignee", _currentAuthenticatedGuestWaiverSignee },
            }));

        if (modalResult.Cancelled || modalResult.Result == null ||
            modalResult.Result.GetType() != typeof(WaiverSignDetails))
        {
            return;
        }

        var completedWaiverDetails = modalResult.Result as WaiverSignDetails;

        if (completedWaiverDetails == null)
        {
            _bannerService.Open(
                _localizer["Waiver cannot be signed completed waiver form is invalid"],
                BannerVariant.Error);

            return;
        }

        // The sign-off uses the Id from the details the modal returned, not the list entry's Id.
        var signOffOnWaiverResult =
            await _checkoutWaiverApi.SignOffWaiver(completedWaiverDetails.Id, completedWaiverDetails);
        if (!signOffOnWaiverResult.Success)
        {
            // The banner shows only the first error, and an empty value fills the slot when there
            // are none.
            _bannerService.Open(_localizer["Waiver failed to be signed. {0}", signOffOnWaiverResult.Errors.FirstOrDefault()],
                BannerVariant.Error);
        }
        else
        {
            _bannerService.Open(_localizer["Waiver signed successfully"], BannerVariant.Success);

            // The copy email is sent only after a successful sign-off.
            await HandleWaiverCopyEmailSending(completedWaiverDetails);

            // The unsigned list is trimmed locally instead of being fetched again, then the signed
            // list is reloaded so the new entry shows on the current page.
            _unsignedWaivers.RemoveAll(w => w.Id == waiverListInfo.Id);

            HandleLocationChanged(null, null);
        }
    }

    /// <summary>
    /// Review flow: opens the same modal in review mode with the signed date at midnight and no
    /// signee, and can only lead on to a copy email.
    /// </summary>
    private async Task WaiverReview(WaiverListInfo waiverListInfo)
    {
        var waiverSignDetails = await _checkoutWaiverApi.GetCheckoutWaiver(waiverListInfo.Id);

        var modalResult = await _evberelModalService.Open(new ModalRequest(
            typeof(Checkout.Components.WaiverSignModal),
            preload: true,
            autoClose: true,
            new Dictionary<string, object?>()
            {
                { "WaiverSignDetails", waiverSignDetails },
                { "ReviewMode", true },
                { "DateSigned", waiverListInfo.DateSigned?.ToDateTime(new TimeOnly()) }
            }));

        if (modalResult.Cancelled || modalResult.Result == null ||
            modalResult.Result.GetType() != typeof(WaiverSignDetails))
        {
            return;
        }

        var completedWaiverDetails = modalResult.Result as WaiverSignDetails;

        await HandleWaiverCopyEmailSending(completedWaiverDetails);
    }

    private async Task WaiverSendLink(WaiverListInfo waiverListInfo)
    {
        // The modal collects the email request, and a cancel or any other result type stops at the
        // pattern check below.
        var waiverSendEmailSuccess = await _evberelModalService.Open(new ModalRequest(
            typeof(WaiverSendModal),
            preload: true,
            autoClose: true,
            new Dictionary<string, object?>()
            {
                { nameof(WaiverSendModal.WaiverId), waiverListInfo.Id },
                { nameof(WaiverSendModal.WaiverSubjectGuestId), waiverListInfo.SubjectGuestId },
                { nameof(WaiverSendModal.MaskedWaiverSubjectEmail), waiverListInfo.SubjectContactEmailMasked }
            }));

        if (waiverSendEmailSuccess.Result is not SendGuestWaiverEmailRequest waiverSendRequest)
        {
            return;
        }

        var response = await _accountWaiverApi.SendWaiverSigningRequestEmail(waiverSendRequest);

        if (response.Success)
        {
            _bannerService.Open(_localizer["Waiver signing request sent"], BannerVariant.Success);
        }
        else
        {
            _bannerService.Open(_localizer["Waiver signing request could not be sent"], BannerVariant.Error);
        }
    }

    /// <summary>
    /// Emails a signed copy only when the details ask for one, sending it in copy-only mode to the
    /// address in SendSignedCopyEmail.
    /// </summary>
    private async Task HandleWaiverCopyEmailSending(WaiverSignDetails? waiverSignDetails)
    {
        if (!waiverSignDetails.ShouldSendSignedCopy)
        {
            return;
        }

        var sendGuestWaiverEmailRequest = new SendGuestWaiverEmailRequest
        {
            WaiverId = waiverSignDetails.Id,
            GuestId = waiverSignDetails.SubjectGuestId,
            WaiverSendMode = WaiverSendMode.CopyOnly,
            WaiverEmail = waiverSignDetails.SendSignedCopyEmail,
        };

        var result = await _accountWaiverApi.SendWaiverCopyEmail(sendGuestWaiverEmailRequest);
        if (result.Success)
        {
            _bannerService.Open(_localizer["Waiver copy sent"], BannerVariant.Success);
        }
        else
        {
            _bannerService.Open(_localizer["Waiver copy could not be sent"], BannerVariant.Error);
        }
    }

    private void Refresh()
    {
        // Forces a full browser reload of the current URL rather than an in-app navigation.
        _navigationManager.NavigateTo(_navigationManager.Uri, true);
    }

    /// <summary>
    /// Last vertical scroll offset captured on a page click, reapplied after every render.
    /// </summary>
    private int _scrollY = 0;

    private async void PageClicked()
    {
        // Reads the offset by evaluating window.scrollY in the browser.
        int scrollY = await _jsRuntime.InvokeAsync<int>("eval", "window.scrollY");
        _scrollY = scrollY;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs on every render, including the first, so re-renders triggered by the monitor or a
        // reload scroll back to the captured offset.
        await _jsRuntime.InvokeVoidAsync("window.scrollTo", 0, _scrollY);
        await base.OnAfterRenderAsync(firstRender);
    }

    public void Dispose()
    {
        // Removing a handler that was never added, as when no in-process runtime was found, has no
        // effect.
        _waiversMonitor.Changed -= StateHasChanged;
        _navigationManager.LocationChanged -= HandleLocationChanged;
    }
}
