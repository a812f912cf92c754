/*
 * Renders one guest slot of the checkout guest-confirmation step as a card. The title shows the
 * guest's photo or an icon, the guest label, and buttons to change or remove the guest. The body
 * shows a lines Edit/Done toggle, a panel for picking a guest (friends-and-family dropdown, web
 * code search, new-guest form) and a product questionnaire. The component keeps only UI mode flags
 * (_editingGuest, _editingLines, _newGuestOpen); every change to basket or guest data is passed to
 * the parent through the EventCallback parameters. Initialization loads display settings from the
 * bootstrap service and can restore an editing mode from the query string.
 * IsGuestQuestionnaireValid only works once the questionnaire has rendered and its reference has
 * been captured.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Organisms;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Shared.Client.RenderMode;
using Variant = Evberel.Components.Client.Variant;
using RenderMode = TraderX.Core.Shared.Client.RenderMode.RenderMode;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

/// <summary>
/// Built by hand in BuildRenderTree rather than Razor markup. Sequence numbers are fixed per source
/// position, and each branch uses its own numbers so Blazor's diff can match elements between
/// renders.
/// </summary>
public class ConfirmGuestsGuestView : ComponentBase
{
    #region Component Parameters

    /// <summary>
    /// Required: the title, body and handlers read Guest.Label, Guest.Id, Guest.Lines and
    /// Guest.Reference without null checks. A null Guest.Id means no person is assigned to the slot
    /// yet, which opens the guest-picking panel.
    /// </summary>
    [Parameter] public BasketGuestInfo Guest { get; set; }
    /// <summary>
    /// The profile currently assigned to this slot. It supplies the title photo and decides which
    /// dropdown item is marked selected.
    /// </summary>
    [Parameter] public SimpleGuestProfile Profile { get; set; }
    /// <summary>
    /// Used to label the signed-in user's own entry with " (Me)" and to move that entry to the
    /// front in OrderFriendsAndFamily.
    /// </summary>
    [Parameter] public SimpleGuestProfile AuthenticatedGuestProfile { get; set; }
    /// <summary>
    /// OrderFriendsAndFamily may replace this with a reordered list; null or empty hides the
    /// dropdown section.
    /// </summary>
    [Parameter] public IEnumerable<SimpleGuestProfile> FriendsAndFamily { get; set; }
    [Parameter] public EventCallback<int?> ProfileSelected { get; set; }
    [Parameter] public EventCallback<(string WebCode, int CoreGuestId)> WebCodeSelected { get; set; }
    [Parameter] public EventCallback<GuestCreationRequest> NewGuestAdded { get; set; }
    [Parameter] public EventCallback RemoveGuestSlot { get; set; }
    [Parameter] public EventCallback<(GuestRequiredProductLineInfo line, int quantity)> UpdateLineQuantity { get; set; }
    [Parameter] public EventCallback RemoveGuestQuantityExceeded { get; set; }
    /// <summary>
    /// Receives the questionnaire answers when the user leaves line-editing mode with valid
    /// answers.
    /// </summary>
    [Parameter] public EventCallback<(BasketGuestInfo guest, List<GuestQuestionAnswer> answers)> UpdateGuestAnswers { get; set; }
    [Parameter] public List<QuestionModel> Questions { get; set; }
    [Parameter] public EventCallback<List<QuestionModel>> QuestionsChanged { get; set; }

    #endregion

    #region Injections

    /// <summary>
    /// Read without a null check inside the friends-and-family section, so that section needs an
    /// IRenderMode service registered.
    /// </summary>
    [Inject] private IRenderMode? _renderMode { get; set; }
    [Inject] private IEvberelModalService _modalService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IJSRuntime _js { get; set; }
    [Inject] private BootstrapService _bootstrapService { get; set; }
    [Inject] private IStringLocalizer<ConfirmGuestsGuestView> _localizer { get; set; }

    #endregion

    #region Private Variables

    /// <summary>
    /// SVG path markup handed to the Icon component when the profile has no photo.
    /// </summary>
    private const string ProfileIconMarkup = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>";
    /// <summary>
    /// SVG path markup for the remove button in the title.
    /// </summary>
    private const string RemoveIconMarkup = "<path fill=\"currentColor\" d=\"M18 4.32v.24h4c.265 0 .52.101.707.281.188.18.293.424.293.679a.941.941 0 0 1-.293.679c-.187.18-.442.281-.707.281h-1.5v13.44c0 .891-.369 1.746-1.025 2.376A3.575 3.575 0 0 1 17 23.28H7a3.575 3.575 0 0 1-2.475-.984A3.293 3.293 0 0 1 3.5 19.92V6.48H2c-.265 0-.52-.101-.707-.281A.94.94 0 0 1 1 5.52c0-.255.105-.499.293-.679.187-.18.442-.281.707-.281h4V3.12c0-.573.237-1.122.659-1.527A2.298 2.298 0 0 1 8.25.96h7.5c.597 0 1.169.228 1.591.633.422.405.659.954.659 1.527v1.2Zm-2-1.2v-.24H8v1.68h8V3.12Zm2.5 3.6v-.24h-13v13.44c0 .382.158.748.44 1.018.28.27.662.422 1.06.422h10c.398 0 .78-.152 1.06-.422.282-.27.44-.636.44-1.018V6.72Z\" />";

    /// <summary>
    /// True while the new-guest form expander is open. It is reset by cancel, by a valid web code,
    /// by a new guest being submitted and by a profile being selected.
    /// </summary>
    private bool _newGuestOpen;
    /// <summary>
    /// Captured by reference only while the guest-picking panel is rendered. The handlers that call
    /// ResetComponentState on it are wired up only inside that panel.
    /// </summary>
    private WebCodeSearchEntry _webCodeEntry;
    /// <summary>
    /// Line-editing mode shows the questionnaire. The Change Guest button is disabled while it is
    /// on, and line editing can only end through UpdateLine, which requires valid answers.
    /// </summary>
    private bool _editingLines;
    /// <summary>
    /// Guest-editing mode shows the picking panel for a guest that already has an Id. The lines
    /// Edit button is disabled while it is on.
    /// </summary>
    private bool _editingGuest;
    /// <summary>
    /// A whitespace-only Photo counts as no photo, so the title falls back to the icon.
    /// </summary>
    private bool _hasProfilePicture => !string.IsNullOrWhiteSpace(Profile?.Photo);
    private string _profilePicture => Profile?.Photo;
    private string _webCodeDisplayName;
    private string _webCodeDescriptionText;
    private bool _hasFriendsAndFamily => FriendsAndFamily is not null && FriendsAndFamily.Any();
    /// <summary>
    /// Comes from bootstrap info and may stay null. Every read uses ?. so missing settings leave
    /// labels empty instead of throwing.
    /// </summary>
    private SettingsInfo _settingsInfo;

    #endregion

    #region Component Refereces

    /// <summary>
    /// Assigned on every render because the questionnaire is always in the tree.
    /// </summary>
    private ProductQuestionnaire _productQuestionnaire;

    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The card has no padding of its own; title and content are supplied as render fragments
        // built by the two methods below.
        builder.OpenComponent<Card>(0);
        builder.AddAttribute(1, "PaddingDisabled", true);
        builder.AddAttribute(2, "CardTitle", (RenderFragment)BuildCardTitle);
        builder.AddAttribute(3, "CardContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Title row with the identity on the left (photo or icon plus label) and actions on the right.
    /// </summary>
    private void BuildCardTitle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between align-items-center");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex align-items-center");
        if (_hasProfilePicture)
        {
            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "class", "confirm-guests-guest-view__title-image");
            builder.AddAttribute(6, "src", _profilePicture);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "text-white me-2");
            builder.OpenComponent<Icon>(9);
            builder.AddAttribute(10, "Markup", ProfileIconMarkup);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.OpenElement(11, "span");
        builder.AddContent(12, Guest.Label);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex");
        // Change Guest is offered only when a person is already assigned. Empty slots show the
        // picking panel anyway.
        if (Guest.Id.HasValue)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "confirm-guests-guest-view__change-guest-button mx-2");
            builder.OpenComponent<Button>(17);
            builder.AddAttribute(18, "Variant", Variant.Primary);
            builder.AddAttribute(19, "Size", ButtonSize.Small);
            builder.AddAttribute(20, "CssClass", "px-2");
            builder.AddAttribute(21, "Disabled", _editingLines);
            // The button text switches between Change Guest and Cancel because each click flips
            // _editingGuest.
            builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleEditingGuestClicked(Guest.Id)));
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, _editingGuest ? _localizer["Cancel"].Value : _localizer["Change Guest"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.OpenElement(24, "div");
        builder.OpenComponent<IconButton>(25);
        // Removal is not confirmed here; the parent's RemoveGuestSlot handler does the work.
        builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveGuest));
        builder.AddAttribute(27, "Size", 20);
        builder.AddAttribute(28, "Markup", RemoveIconMarkup);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Layout depends on the flags. Example: Guest.Id null and no editing gives lines at col-lg-5
    /// beside the picking panel at col-lg-7. An assigned guest with no editing gives full-width
    /// lines and a hidden questionnaire. Line editing gives lines beside the questionnaire.
    /// </summary>
    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mx-0 mb-3 w-100");

        // Without lines there is no Edit button, so line-editing mode can then only be entered
        // through the query string.
        if (Guest.Lines.Any())
        {
            builder.OpenElement(2, "div");
            // The lines column shrinks to col-lg-5 whenever a col-lg-7 side panel (guest picker or
            // questionnaire) can appear next to it.
            builder.AddAttribute(3, "class", "p-4 col-12 " + (!Guest.Id.HasValue || _editingGuest || _editingLines ? "col-lg-5" : ""));
            // One Edit/Done button is emitted for each distinct EProductType among the lines, and
            // each button calls the same UpdateLine toggle.
            foreach (var productTypeGroup in Guest.Lines.GroupBy(l => l.EProductType))
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "d-flex justify-content-end");
                builder.OpenComponent<Button>(6);
                builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateLine(Guest.Reference)));
                builder.AddAttribute(8, "Variant", Variant.Tertiary);
                builder.AddAttribute(9, "Size", ButtonSize.Small);
                builder.AddAttribute(10, "Disabled", _editingGuest);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, _editingLines ? _localizer["Done"].Value : _localizer["Edit"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        // The picking panel appears for an unassigned slot or during guest editing, but not while
        // lines are being edited. This keeps it from sharing the row with the questionnaire.
        if ((!Guest.Id.HasValue || _editingGuest) && !_editingLines)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "px-4 py-5 bg-evberel-grey col-12 col-lg-7");

            if (_hasFriendsAndFamily)
            {
                builder.OpenElement(14, "span");
                builder.OpenComponent<Text>(15);
                builder.AddAttribute(16, "Class", "fw-bold");
                builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, _localizer["Select a {0}", _settingsInfo?.AssociatedGuestName].Value)));
                builder.CloseComponent();
                builder.CloseElement();

                // The interactive dropdown is rendered only in client render mode. Otherwise only
                // the heading and the OR divider appear.
                if (_renderMode.RenderMode == RenderMode.Client)
                {
                    builder.OpenComponent<AdvancedDropdown<SimpleGuestProfile>>(18);
                    // Sorted afresh for display: the profile flagged IsAuthenticatedUser comes
                    // first, then the rest by FirstName. For example Zoe, Adam and the signed-in
                    // Mark are shown as Mark, Adam, Zoe.
                    builder.AddAttribute(19, "Items", FriendsAndFamily.OrderByDescending(f => f.IsAuthenticatedUser).ThenBy(f => f.FirstName).ToList());
                    builder.AddAttribute(20, "PlaceholderText", _localizer["Your {0}", _settingsInfo?.AssociatedGuestName].Value);
                    builder.AddAttribute(21, "ItemSelected", EventCallback.Factory.Create<SimpleGuestProfile>(this, FriendsAndFamilySelected));
                    builder.AddAttribute(22, "IsSelected", (Func<SimpleGuestProfile, bool>)IsSelected);
                    builder.AddAttribute(23, "ItemTemplate", (RenderFragment<SimpleGuestProfile>)BuildDropdownItem);
                    builder.AddAttribute(24, "SelectedTemplate", (RenderFragment<SimpleGuestProfile>)BuildSelectedItem);
                    builder.CloseComponent();
                }

                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "my-5");
                builder.OpenComponent<Divider>(27);
                builder.AddAttribute(28, "CenterText", _localizer["OR"].Value);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<Text>(29);
            builder.AddAttribute(30, "Class", "fw-bold");
            builder.AddAttribute(31, "DisableMargin", true);
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, _localizer["Add an existing {0} guest", _webCodeDisplayName].Value)));
            builder.CloseComponent();

            builder.OpenComponent<Text>(33);
            builder.AddAttribute(34, "Typography", Typography.Caption);
            builder.AddAttribute(35, "Class", "mb-2");
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(content => content.AddContent(0, _webCodeDescriptionText)));
            builder.CloseComponent();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "mt-2");
            builder.OpenComponent<WebCodeSearchEntry>(39);
            // A valid web code collapses the new-guest form so only one way of adding a guest is
            // open at a time.
            builder.AddAttribute(40, "ValidWebCodeEntered", EventCallback.Factory.Create(this, OnValidWebCodeEntered));
            // Web code confirmation goes straight through to the parent's WebCodeSelected callback
            // with the code and the core guest id.
            builder.AddAttribute(41, "WebCodeConfirmed", EventCallback.Factory.Create<(string WebCode, int CoreGuestId)>(this, WebCodeSelected));
            builder.AddAttribute(42, "AssociatedGuests", FriendsAndFamily);
            builder.AddComponentReferenceCapture(43, value => _webCodeEntry = (WebCodeSearchEntry)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "my-5");
            builder.OpenComponent<Divider>(46);
            builder.AddAttribute(47, "CenterText", _localizer["OR"].Value);
            builder.CloseComponent();
            builder.CloseElement();

            // While the form is open the heading reads New Guest Details. Otherwise the configured
            // label and an opening button are shown.
            if (_newGuestOpen)
            {
                builder.OpenElement(48, "span");
                builder.OpenComponent<Text>(49);
                builder.AddAttribute(50, "Class", "fw-bold");
                builder.AddAttribute(51, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, _localizer["New Guest Details"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(52, "span");
                builder.OpenComponent<Text>(53);
                builder.AddAttribute(54, "Class", "fw-bold");
                builder.AddAttribute(55, "ChildContent", (RenderFragment)(content => content.AddContent(0, _settingsInfo?.NewGuestLabel)));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(56, "div");
                builder.OpenComponent<Button>(57);
                builder.AddAttribute(58, "Variant", Variant.Secondary);
                // The button is only rendered while the form is closed, so in practice this toggle
                // opens it.
                builder.AddAttribute(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _newGuestOpen = !_newGuestOpen));
                builder.AddAttribute(60, "ChildContent", (RenderFragment)(content => content.AddContent(0, _settingsInfo?.NewGuestButtonText)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The form stays in the tree inside the expander and only its visibility is animated
            // by Open. It is given the Guest so it can build the creation request.
            builder.OpenComponent<AnimatedExpander>(61);
            builder.AddAttribute(62, "Open", _newGuestOpen);
            builder.AddAttribute(63, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ConfirmGuestsCreateGuestForm>(0);
                content.AddAttribute(1, "Guest", Guest);
                content.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<GuestCreationRequest>(this, HandleNewGuestAdded));
                content.AddAttribute(3, "OnCancel", EventCallback.Factory.Create(this, CancelNewGuest));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.OpenElement(64, "div");
        // Hidden with d-none instead of being left out, so the questionnaire component and the
        // answers it holds survive toggling of the editing modes.
        builder.AddAttribute(65, "class", "px-0 col-12 col-lg-7 " + (_editingLines && !_editingGuest ? "" : "d-none"));
        builder.OpenComponent<ProductQuestionnaire>(66);
        // Cast to Guid? so the attribute value matches the questionnaire's nullable parameter
        // type.
        builder.AddAttribute(67, "GuestReference", (Guid?)Guest.Reference);
        builder.AddAttribute(68, "Questions", Questions);
        builder.AddAttribute(69, "QuestionsChanged", EventCallback.Factory.Create<List<QuestionModel>>(this, QuestionsChanged));
        builder.AddAttribute(70, "ShouldShowQuestionById", (Func<int, bool>)ShouldShowQuestionById);
        // This reference is what IsGuestQuestionnaireValid and UpdateLine depend on.
        builder.AddComponentReferenceCapture(71, value => _productQuestionnaire = (ProductQuestionnaire)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Dropdown row: the photo, or a fixed placeholder image when Photo is null or empty, followed
    /// by the full name.
    /// </summary>
    private RenderFragment BuildDropdownItem(SimpleGuestProfile profile) => builder =>
    {
        if (string.IsNullOrEmpty(profile.Photo))
        {
            builder.AddMarkupContent(0, "<img src=\"/images/empty/no-profile-picture.png\" class=\"confirm-guests-guest-view__dropdown-image\">");
        }
        else
        {
            builder.OpenElement(1, "img");
            builder.AddAttribute(2, "src", profile.Photo);
            builder.AddAttribute(3, "class", "confirm-guests-guest-view__dropdown-image");
            builder.CloseElement();
        }

        builder.OpenElement(4, "p");
        builder.AddAttribute(5, "class", "m-0 ps-1");
        builder.AddContent(6, profile.FullName);
        // Matched by CoreGuestId so the signed-in user's entry is marked even though it is a
        // different object from AuthenticatedGuestProfile.
        if (AuthenticatedGuestProfile?.CoreGuestId == profile.CoreGuestId)
        {
            builder.AddContent(7, " (Me)");
        }
        builder.CloseElement();
    };

    /// <summary>
    /// Text shown in the closed dropdown for the chosen profile, with the same " (Me)" marking as
    /// the item list.
    /// </summary>
    private RenderFragment BuildSelectedItem(SimpleGuestProfile profile) => builder =>
    {
        if (AuthenticatedGuestProfile?.CoreGuestId == profile.CoreGuestId)
        {
            builder.OpenElement(0, "div");
            builder.AddContent(1, profile.FullName);
            builder.AddContent(2, " (Me)");
            builder.CloseElement();
        }
        else
        {
            builder.AddContent(3, profile.FullName);
        }
    };

    /// <summary>
    /// Lets the parent check answers, for example before moving on from checkout. The out list
    /// carries the collected answers as returned by the questionnaire. It needs one render to have
    /// happened, or _productQuestionnaire is still null.
    /// </summary>
    public bool IsGuestQuestionnaireValid(out List<GuestQuestionAnswer> guestProductAnswers)
    {
        return _productQuestionnaire.HasValidAnswers(out guestProductAnswers);
    }

    protected override async Task OnInitializedAsync()
    {
        // LazyGet gives back the shared bootstrap info; every field read from it tolerates a null
        // result.
        var bInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();

        _webCodeDisplayName = bInfo?.WebCodeSettings?.WebCodeDisplayName;
        
        _settingsInfo = bInfo?.Settings;

        _webCodeDescriptionText = bInfo?.WebCodeSettings?.WebCodeDescriptionText;

        // The URL is read only with an in-process JS runtime, so query-based restoring of the
        // editing mode happens only there.
        if (_js is JSInProcessRuntime)
        {
            var uri = _navigationManager.ToAbsoluteUri(_navigationManager.Uri);

            var queryStrings = QueryHelpers.ParseQuery(uri.Query);

            // Only the presence of editLines matters, not its value. Example:
            // ?guestReference=<guid>&editLines turns on _editingLines for the view whose
            // Guest.Reference equals that guid. The same URL without editLines turns on
            // _editingGuest. A missing or unparsable guid changes nothing.
            var isEditLines = queryStrings.TryGetValue("editLines", out _);
            if (queryStrings.TryGetValue("guestReference", out var queryGuestReference)
                && Guid.TryParse(queryGuestReference, out var guestReference))
            {
                if (isEditLines)
                {
                    // Several views usually render together, one per guest, and each enables the
                    // mode only when the reference matches its own guest.
                    _editingLines = Guest.Reference == guestReference;
                }
                else
                {
                    _editingGuest = Guest.Reference == guestReference;
                }
            }
        }

        // Runs after the parameters are set, so the signed-in user's profile is moved to the front
        // before the first render.
        OrderFriendsAndFamily();

        await base.OnInitializedAsync();
    }

    private bool ShouldShowQuestionById(int questionId)
    {
        return false;
    }

    /// <summary>
    /// Toggles line editing. Entering is unconditional. Leaving first checks the questionnaire:
    /// valid answers are sent to the parent and then the mode ends. Invalid answers return early,
    /// so the view stays in editing mode and the Done button keeps showing.
    /// </summary>
    private async Task UpdateLine(Guid guestReference)
    {
        if (_editingLines)
        {
            if (IsGuestQuestionnaireValid(out var answers))
            {
                await UpdateGuestAnswers.InvokeAsync((Guest, answers));
            }
            else
            {
                return;
            }
        }

        _editingLines = !_editingLines;
    }

    private async Task FriendsAndFamilySelected(SimpleGuestProfile profile)
    {
        // A null profile passes a null id on to the parent.
        await SelectCoreGuest(profile?.CoreGuestId);
    }

    private async Task RemoveGuest()
    {
        await RemoveGuestSlot.InvokeAsync();
    }

    private async Task HandleUpdateLineQuantity(GuestRequiredProductLineInfo line, int quantity)
    {
        await UpdateLineQuantity.InvokeAsync((line, quantity));
    }

    /// <summary>
    /// Closes the new-guest form, leaves guest editing and clears the web code search so the panel
    /// is clean if it opens again, then reports the chosen id to the parent.
    /// </summary>
    private async Task SelectCoreGuest(int? coreGuestId)
    {
        _newGuestOpen = false;
        _editingGuest = false;
        _webCodeEntry.ResetComponentState();
        await ProfileSelected.InvokeAsync(coreGuestId);
    }

    /// <summary>
    /// Resets the same UI state as a profile selection before passing the creation request to the
    /// parent.
    /// </summary>
    private async Task HandleNewGuestAdded(GuestCreationRequest request)
    {
        _newGuestOpen = false;
        _editingGuest = false;
        _webCodeEntry.ResetComponentState();
        await NewGuestAdded.InvokeAsync(request);
    }

    private void HandleEditingGuestClicked(int? guestId)
    {
        _editingGuest = !_editingGuest;
    }

    private void CancelNewGuest()
    {
        _newGuestOpen = false;
    }

    private void OnValidWebCodeEntered()
    {
        _newGuestOpen = false;
    }

    /// <summary>
    /// Used by the dropdown to highlight the assigned profile. Comparison is by CoreGuestId, not by
    /// object reference.
    /// </summary>
    private bool IsSelected(SimpleGuestProfile profile)
    {
        return Profile?.CoreGuestId == profile.CoreGuestId;
    }

    /// <summary>
    /// Only a minimum-purchase-limit event opens the removal prompt; all other event kinds are
    /// ignored.
    /// </summary>
    private async Task QuantityExceeded((QuantityExceededEvent QuantityExceededEvent, string ProductName, decimal MinPurchaseLimit) args)
    {
        if (args.QuantityExceededEvent == QuantityExceededEvent.MinimumPurchaseLimit)
        {
            await OpenGuestRemovalConfirmationModal(args.ProductName, args.MinPurchaseLimit);
        }
    }

    private async Task OpenGuestRemovalConfirmationModal(string productName, decimal minPurchaseLimit)
    {
        // The dictionary keys are passed to ProductExplainationModal as its parameter values, with
        // the localized title showing the minimum quantity, for example "You must have at least 2
        // of this product".
        var modalResponse = await _modalService.Open(new ModalRequest(
            typeof(ProductExplainationModal),
            true,
            true,
            new Dictionary<string, object?>
            {
                ["Title"] = _localizer["You must have at least {0} of this product", minPurchaseLimit].Value,
                ["ProductName"] = productName,
                ["Content"] = _localizer["Would you like to remove this guest?"].Value,
                ["ConfirmLabel"] = _localizer["Remove Guest"].Value
            }
        ));

        // The guest is removed only when the modal closes without being cancelled.
        if (!modalResponse.Cancelled)
        {
            await RemoveGuestQuantityExceeded.InvokeAsync();
        }
    }

    /// <summary>
    /// Moves the signed-in user's own profile to index 0 and keeps the order of the others.
    /// Example: [Ann, Me, Bob] becomes [Me, Ann, Bob]. Nothing changes when either input is null or
    /// when that profile is not in the list.
    /// </summary>
    public void OrderFriendsAndFamily()
    {
        if (AuthenticatedGuestProfile is not null && FriendsAndFamily is not null)
        {
            var authenticatedGuestProfile = FriendsAndFamily.FirstOrDefault(p => p.CoreGuestId == AuthenticatedGuestProfile?.CoreGuestId);

            if (authenticatedGuestProfile is null)
            {
                return;
            }

            // A copy is made because the parameter is only an IEnumerable, which cannot be
            // reordered in place.
            var friendsAndFamily = FriendsAndFamily.ToList();
            friendsAndFamily.Remove(authenticatedGuestProfile);
            friendsAndFamily.Insert(0, authenticatedGuestProfile);
            FriendsAndFamily = friendsAndFamily;
        }
    }
}
