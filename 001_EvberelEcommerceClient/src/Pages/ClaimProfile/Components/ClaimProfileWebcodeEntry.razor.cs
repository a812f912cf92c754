/*
 * Blazor component where a guest enters a web code, which is checked through the claim-profile
 * API, with outcomes reported to the parent through event callbacks. On initialisation it reads
 * the web code display name and help text from bootstrap settings. A search either shows the API's
 * validation message or stores the masked guest details and guest id and raises
 * ValidWebCodeEntered. Confirming passes the stored id, email and anonymity flag upward, while
 * resetting clears the code and raises ClearWebCode.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.ClaimProfile.Components;

public partial class ClaimProfileWebcodeEntry : ComponentBase
{
    private MaskedGuestDetails _webCodeGuestDetails = new();
    private WebCodeValidationModel _webCodeValidationModel = new();
    private CanClaim _canClaim = new();
    private string? _webCodeName;
    private string? _webCodeInformation;
    private bool _webCodeEntered;
    private string? _validationMessage;
    private int? _guestId;
    private ActivityMonitor _monitor = new();

    [Inject]
    private NavigationManager _navigationManager { get; set; } = default!;

    [Inject] 
    private BootstrapService _bootstrapService { get; set; } = default!;    

    [Inject]
    private IClaimProfileApi _claimProfileApi { get; set; } = default!;

    [Inject]
    private IStringLocalizer<ClaimProfileWebcodeEntry> _localizer { get; set; } = default!;

    [Parameter]
    public EventCallback ValidWebCodeEntered { get; set; }

    [Parameter]
    public EventCallback<(int? GuestId, string? Email, bool IsAnonymous)> WebCodeConfirmed { get; set; }

    [Parameter]
    public EventCallback ClearWebCode { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        _webCodeName = bootstrapInfo.WebCodeSettings?.WebCodeDisplayName;
        _webCodeInformation = bootstrapInfo.WebCodeSettings?.WebCodeHelpText;
        await base.OnInitializedAsync();
    }

    private async Task SearchForWebCode()
    {
        // Clearing the entered flag and message first hides any earlier result; the previous guest
        // details and id stay stored until a later valid response replaces them.
        ResetComponentState();
        var response = await _monitor.RunTask(_claimProfileApi.FindGuestByValidatedWebCode(_webCodeValidationModel.WebCode));

        // A non-blank validation message wins over WebCodeValid; if neither applies, the component
        // re-renders with nothing marked as entered.
        if (!string.IsNullOrWhiteSpace(response.ValidationMessage))
        {
            _validationMessage = response.ValidationMessage;
        }
        else if (response.WebCodeValid)
        {
            // The null-forgiving operator relies on a valid response always carrying masked
            // details.
            _webCodeGuestDetails = response.MaskedGuestDetails!;
            _guestId = response.GuestId;
            _webCodeEntered = true;
            await ValidWebCodeEntered.InvokeAsync();
        }

        StateHasChanged();
    }

    private async Task ResetWebCode()
    {
        ResetComponentState();
        _webCodeValidationModel.WebCode = string.Empty;
        await ClearWebCode.InvokeAsync();
        StateHasChanged();
    }

    private async Task ConfirmClaim()
    {
        // The values come from the last valid search, and nothing here checks _webCodeEntered
        // before raising the callback.
        await WebCodeConfirmed.InvokeAsync((_guestId, _webCodeGuestDetails.Email, _webCodeGuestDetails.IsAnonymous));
        StateHasChanged();
    }

    private void ResetComponentState()
    {
        _webCodeEntered = false;
        _validationMessage = null;
    }

    private void NavigateToIndex()
    {
        _navigationManager.NavigateTo("/");
    }
    
    public class CanClaim
    {
        public bool? Confirm { get; set; } = false;
    }
}
