using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.ClaimProfile.Components;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Pages.ClaimProfile;

/// <summary>
/// Page at /claimprofile. A visitor finds their guest profile by web code, then confirms the login
/// email (or verifies it to use another) in ConfirmClaimProfileModal, which goes on to sign-up.
/// </summary>
[Route("/claimprofile")]
[Layout(typeof(ProfileCreationLayout))]
public partial class ClaimProfile : ComponentBase
{
    [Inject] private BootstrapService _bootstrapService { get; set; }
    [Inject] private IEvberelModalService _evberelModalService { get; set; }

    private string _claimProfileAlias;
    private string _webCodeDescription;

    protected override async Task OnInitializedAsync()
    {
        var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        _claimProfileAlias = bootstrapInfo.Settings?.ClaimProfileAlias;
        _webCodeDescription = bootstrapInfo.WebCodeSettings?.WebCodeDescriptionText;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The modal leaves through its own buttons only; it navigates away itself once the claim goes on.
    /// </summary>
    private async Task ConfirmClaim((int? GuestId, string? Email, bool IsAnonymous) guest)
    {
        await _evberelModalService.Open(new ModalRequest(typeof(ConfirmClaimProfileModal), true, true,
            new Dictionary<string, object?>
            {
                { nameof(ConfirmClaimProfileModal.GuestId), guest.GuestId },
                { nameof(ConfirmClaimProfileModal.MaskedEmail), guest.Email },
            }));
    }
}
