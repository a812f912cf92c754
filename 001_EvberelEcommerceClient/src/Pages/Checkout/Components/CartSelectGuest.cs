/*
 * Renders the checkout guest chooser with up to three routes to a guest: pick from the
 * friends-and-family list, enter a web code for an existing guest, or fill in a new-guest form. On
 * client render it may also show a guest search button. The component keeps no guest data of its
 * own beyond view state; every choice is passed up through the parent's event callbacks.
 * OnInitializedAsync loads the guest-services mode once, and OnParametersSet rebuilds the ordered
 * profile list before each render. The toggle flag _newGuestViewOpen decides which of the two
 * new-guest views is drawn.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;
using Blazored.SessionStorage;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class CartSelectGuest : ComponentBase
{
    /// <summary>
    /// SVG path markup handed to the Icon component inside the guest search button.
    /// </summary>
    private const string SearchIconMarkup = "<path fill=\"currentColor\" d=\"M16.781 15.678h.326l6.397 6.397a1.01 1.01 0 0 1-1.43 1.429l-6.455-6.456-.124-.125-.14.108a9.4 9.4 0 1 1 1.676-1.675l-.25.322ZM9.601 17A7.4 7.4 0 1 0 9.6 2.2a7.4 7.4 0 0 0 0 14.8Z\" />";

    [Inject]
    private GuestServicesService _gsService { get; set; }
    [Inject]
    private TraderX.Core.Shared.Client.StateManagement.IAuthState _authState { get; set; }
    [Inject]
    private TraderX.Core.Shared.Client.RenderMode.IRenderMode _renderMode { get; set; }
    [Inject]
    private ISessionStorageService _sessionStorage { get; set; }
    [Inject]
    private IStringLocalizer<CartSelectGuest> _localizer { get; set; }

    [Parameter]
    public IEnumerable<SimpleGuestProfile> FriendsAndFamily { get; set; }

    [Parameter, EditorRequired]
    public SettingsInfo SettingsInfo { get; set; } = new();

    [Parameter, EditorRequired]
    public WebCodeSettings WebCodeSettings { get; set; } = new();

    [Parameter]
    public SimpleGuestProfile? CurrentGuest { get; set; }

    [Parameter]
    public int? AuthenticatedProfileId { get; set; }

    [Parameter]
    public EventCallback<SimpleGuestProfile> ProfileSelectedCallback { get; set; }

    [Parameter]
    public EventCallback<(string webCode, int guestId)> WebCodeConfirmed { get; set; }

    [Parameter]
    public EventCallback<GuestCreationRequest> CreateGuestCallback { get; set; }

    [Parameter]
    public EventCallback OnOpenSearchGuestModal { get; set; }

    [Parameter]
    public int? NumberOfOptionsToDisplay { get; set; }

    /// <summary>
    /// The same instance is handed to the new-guest form on every render while that form is open.
    /// </summary>
    private BasketGuestInfo _guest = new();

    /// <summary>
    /// Stays null unless OnInitializedAsync ran in client render mode, and while null the search
    /// button is never drawn.
    /// </summary>
    private GuestServicesMode? _guestServicesMode { get; set; }

    /// <summary>
    /// Filled by OnParametersSet and passed to the picker in place of the raw FriendsAndFamily
    /// parameter.
    /// </summary>
    private List<SimpleGuestProfile> _orderedProfiles { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that Blazor's diff uses to match frames between
        // renders, so each must stay unique and unchanged when markup is edited or moved.
        builder.OpenElement(0, "div");

        // The picker and its trailing divider are left out for both a null and an empty list, so
        // the web-code entry then comes first.
        if (FriendsAndFamily is not null && FriendsAndFamily.Any())
        {
            builder.OpenElement(2, "div");

            builder.OpenElement(4, "span");
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "Class", "fw-bold");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                content.AddContent(9, _localizer["Select a {0}", SettingsInfo.AssociatedGuestName].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<FriendsAndFamilyPicker>(11);
            builder.AddAttribute(12, "FriendsAndFamily", _orderedProfiles);
            builder.AddAttribute(13, "SelectedGuestChanged", EventCallback.Factory.Create<SimpleGuestProfile>(this, OnProfileSelected));
            // Passes only the id, which is null when no current guest is set, so the picker
            // highlights by id.
            builder.AddAttribute(14, "SelectedGuest", CurrentGuest?.CoreGuestId);
            builder.CloseComponent();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "my-3");
            builder.OpenComponent<Divider>(19);
            builder.AddAttribute(20, "CenterText", _localizer["OR"].Value);
            builder.AddAttribute(21, "DashedLine", true);
            builder.AddAttribute(22, "AlignTextToLeft", true);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "d-flex flex-row gap-2");
        builder.OpenComponent<Text>(26);
        builder.AddAttribute(27, "Class", "fw-bold");
        builder.AddAttribute(28, "DisableMargin", true);
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(content =>
            content.AddContent(30, _localizer["Add an existing {0} guest", WebCodeSettings.WebCodeDisplayName].Value)));
        builder.CloseComponent();
        builder.OpenComponent<InfoButton>(32);
        builder.AddAttribute(33, "Title", _localizer["{0} Information", WebCodeSettings.WebCodeDisplayName].Value);
        builder.AddAttribute(34, "Content", WebCodeSettings.WebCodeHelpText);
        builder.AddAttribute(35, "ButtonText", _localizer["What is a {0}?", WebCodeSettings.WebCodeDisplayName].Value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<Text>(37);
        builder.AddAttribute(38, "Typography", Typography.Body2);
        builder.AddAttribute(39, "Class", "mb-2");
        builder.AddAttribute(40, "ChildContent", (RenderFragment)(content =>
            content.AddContent(41, WebCodeSettings.WebCodeDescriptionText)));
        builder.CloseComponent();

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "mt-2");
        builder.OpenComponent<WebCodeSearchEntry>(46);
        builder.AddAttribute(47, "AssociatedGuests", FriendsAndFamily);
        builder.AddAttribute(48, "ValidWebCodeEntered", EventCallback.Factory.Create(this, OnValidWebCodeEntered));
        // Forwards the parent's callback directly, so a confirmed web code and guest id go to the
        // parent without passing through this component.
        builder.AddAttribute(49, "WebCodeConfirmed", EventCallback.Factory.Create<(string, int)>(this, WebCodeConfirmed));
        builder.AddAttribute(50, "HideInfoButton", true);
        builder.AddComponentReferenceCapture(51, value => _webCodeEntry = (WebCodeSearchEntry)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "my-3");
        builder.OpenComponent<Divider>(56);
        builder.AddAttribute(57, "CenterText", _localizer["OR"].Value);
        builder.AddAttribute(58, "DashedLine", true);
        builder.AddAttribute(59, "AlignTextToLeft", true);
        builder.CloseComponent();
        builder.CloseElement();

        // When open, the label and expander replace the new-guest button, so the form's own cancel
        // is the only way to close it from here.
        if (_newGuestViewOpen)
        {
            builder.OpenElement(60, "span");
            builder.OpenComponent<Text>(62);
            builder.AddAttribute(63, "Class", "fw-bold");
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(content =>
                content.AddContent(65, _localizer["New Guest Details"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<AnimatedExpander>(66);
            // Always true inside this branch; the expander is removed rather than collapsed when
            // the flag turns false.
            builder.AddAttribute(67, "Open", _newGuestViewOpen);
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ConfirmGuestsCreateGuestForm>(69);
                content.AddAttribute(70, "Guest", _guest);
                content.AddAttribute(71, "OnValidSubmit", EventCallback.Factory.Create<GuestCreationRequest>(this, HandleNewGuestAdded));
                content.AddAttribute(72, "OnCancel", EventCallback.Factory.Create(this, ToggleNewGuestView));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(73, "span");
            builder.OpenComponent<Text>(75);
            builder.AddAttribute(76, "Class", "fw-bold");
            builder.AddAttribute(77, "ChildContent", (RenderFragment)(content =>
                content.AddContent(78, SettingsInfo?.NewGuestLabel)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "d-flex gap-2");

            builder.OpenComponent<Button>(83);
            builder.AddAttribute(84, "CssClass", "p-2");
            builder.AddAttribute(85, "Size", ButtonSize.Small);
            builder.AddAttribute(86, "Variant", Variant.Outline);
            builder.AddAttribute(87, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNewGuestView));
            builder.AddAttribute(88, "ChildContent", (RenderFragment)(content =>
                content.AddContent(89, SettingsInfo?.NewGuestButtonText)));
            builder.CloseComponent();

            // Mode must be loaded and enabled before the user id check below is even evaluated.
            if (_guestServicesMode is not null && _guestServicesMode.Enabled)
            {
                // The button shows only when the signed-in user id equals the mode's UUID; a
                // missing auth state or item gives null, and it is hidden unless the UUID is also
                // null.
                if (_authState?.Auth?.GetItem()?.UserId == _guestServicesMode.UUID)
                {
                    builder.OpenComponent<Button>(90);
                    builder.AddAttribute(91, "CssClass", "p-2");
                    builder.AddAttribute(92, "Size", ButtonSize.Small);
                    builder.AddAttribute(93, "Variant", Variant.Primary);
                    builder.AddAttribute(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenGuestSelectionModal));
                    builder.AddAttribute(95, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<Icon>(96);
                        content.AddAttribute(97, "Markup", SearchIconMarkup);
                        content.CloseComponent();
                        content.AddContent(98, " ");
                        content.AddContent(99, _localizer["Search Guest"].Value);
                    }));
                    builder.CloseComponent();
                }
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The mode is fetched only in client render mode.
        if (_renderMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
        {
            _guestServicesMode = await _gsService.GetGuestServiceModeState();
        }
    }

    protected override void OnParametersSet()
    {
        if (FriendsAndFamily is not null)
        {
            // Authenticated users sort first because true orders above false in descending order,
            // then everyone by first name; the list is rebuilt from the parameter on each
            // parameter update.
            _orderedProfiles = FriendsAndFamily
                .OrderByDescending(f => f.IsAuthenticatedUser)
                .ThenBy(f => f.FirstName)
                .ToList();

            if (CurrentGuest is not null)
            {
                // First throws if CurrentGuest's id matches no profile in FriendsAndFamily, so the
                // parent must pass a current guest from that list.
                var currentGuest = _orderedProfiles.First(g => CurrentGuest.CoreGuestId == g.CoreGuestId);

                var top4Guests = _orderedProfiles.Take(4);

                // Keeps the selected guest within the first four entries, which the picker may be
                // the part that shows. Example: with six profiles and the current guest at index
                // 5, it is removed and reinserted at index 3, and the old entries 3 and 4 move to
                // 4 and 5.
                if (!top4Guests.Contains(currentGuest))
                {
                    _orderedProfiles.Remove(currentGuest);
                    // Index 3 is always valid here: the guest was outside the first four, so the
                    // list had at least five entries and still has four after removal.
                    _orderedProfiles.Insert(3, currentGuest);
                }
            }
        }
    }

    private bool IsSelected(SimpleGuestProfile profile) => CurrentGuest?.CoreGuestId == profile.CoreGuestId;

    private bool _newGuestViewOpen;

    private WebCodeSearchEntry _webCodeEntry;

    /// <summary>
    /// Closes the new-guest form when a valid web code is entered, so only one way of adding a
    /// guest stays open.
    /// </summary>
    private void OnValidWebCodeEntered()
    {
        _newGuestViewOpen = false;
    }

    /// <summary>
    /// Shared by the new-guest button and the form's cancel callback, so both flip the same flag.
    /// </summary>
    private void ToggleNewGuestView()
    {
        _newGuestViewOpen = !_newGuestViewOpen;
    }

    private async Task HandleNewGuestAdded(GuestCreationRequest request)
    {
        // The parent's handler is awaited first; if it throws, the flag below is not reset and the
        // form stays open.
        await CreateGuestCallback.InvokeAsync(request);

        _newGuestViewOpen = false;
    }

    private void OnProfileSelected(SimpleGuestProfile profile)
    {
        // Passes the picked profile straight to the parent, which decides what selecting it means.
        ProfileSelectedCallback.InvokeAsync(profile);
    }

    private async Task OpenGuestSelectionModal()
    {
        // Only raises the parent's callback; any modal is opened and handled by the parent.
        await OnOpenSearchGuestModal.InvokeAsync();
    }
}
