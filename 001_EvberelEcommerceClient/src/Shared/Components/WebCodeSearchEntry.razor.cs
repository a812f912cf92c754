/*
 * Lets a user look up a guest by web code, check the masked details that come back, pick a
 * relationship and confirm the link. A search from the search bar or form submit calls the guest
 * pass API. A valid code whose guest is not already in AssociatedGuests fills the read-only
 * details and relationship form; any other result shows an error banner. Confirming validates the
 * relationship form and sends the code and relationship id to the parent through
 * OnWebCodeConfirmed. Search, reset, cancel and confirm all share the same flags and models, and
 * ResetComponentState returns those to the empty state before each new search.
 */
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Shared.Components;
/// <summary>
/// Razor component with a hand-built render tree. The parent reads its outcome through the events,
/// the public WebCodeGuestId and RelationshipTypeId members, and IsValid.
/// </summary>
public class WebCodeSearchEntry : ComponentBase
{
    [Inject]
    private IEvberelBannerService _bannerService { get; set; } = null!;
    [Inject]
    private BootstrapService _bootstrapService { get; set; } = null!;
    [Inject]
    private IGuestPassApi _guestPassApi { get; set; } = null!;
    [Inject]
    private IStringLocalizer<WebCodeSearchEntry> _localizer { get; set; } = null!;
    [Parameter]
    public EventCallback OnValidWebCodeEntered { get; set; } = default!;
    [Parameter]
    public EventCallback<(string, int)> OnWebCodeConfirmed { get; set; } = default!;
    [Parameter]
    public EventCallback OnCancel { get; set; } = default!;
    [Parameter]
    public EventCallback OnClearWebCode { get; set; } = default!;
    [Parameter]
    public bool ShowButtons { get; set; } = true;
    /// <summary>
    /// Set only when a search finds a valid code that is not already associated; cleared to null by
    /// every reset, so a null value means no usable guest is loaded.
    /// </summary>
    public int? WebCodeGuestId;
    [Parameter]
    public bool HideInfoButton { get; set; }
    [Parameter]
    public IEnumerable<SimpleGuestProfile> AssociatedGuests { get; set; }
    /// <summary>
    /// Reads from the relationship model, which ResetComponentState replaces, so this goes back to
    /// null after any reset or new search.
    /// </summary>
    public int? RelationshipTypeId => _relationshipValidationModel.RelationshipId;
    private MaskedGuestDetails _webCodeGuestDetails = default!;
    private WebCodeValidationModel _webCodeValidationModel = new();
    private WebCodeRelationshipValidationModel _relationshipValidationModel = new();
    private BootstrapEditForm _relationshipForm = default!;

    private ActivityMonitor _searchMonitor = new();
    private List<Relationship> _relationshipOptions = new();
    private bool _isSearching = false;
    private bool _showWebCodeError = false;
    private bool _webCodeEntered = false;
    private bool _webCodeConfirmed = false;
    private string _webCodeName = default!;
    private string _webCodeInformation = default!;
    private string _associatedGuestName = default!;
    private string _validationMessage = default!;

    /// <summary>
    /// Renders up to four sections in this order: the search form always, the info button unless
    /// HideInfoButton, the guest details and relationship form once a code is entered, and the
    /// buttons while entered but not yet confirmed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BootstrapEditForm>(0);
        builder.AddAttribute(1, "Model", (object)_webCodeValidationModel);
        // Submitting the outer form and the search bar's Search event both lead to
        // SearchForWebCode.
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SearchForWebCode));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(searchContent =>
        {
            searchContent.OpenComponent<SearchBar>(4);
            searchContent.AddAttribute(5, "Placeholder", _localizer["Search {0} code", _webCodeName].Value);
            searchContent.AddAttribute(6, "Search", EventCallback.Factory.Create(this, SearchForWebCode));
            searchContent.AddAttribute(7, "ClearSearch", EventCallback.Factory.Create(this, ResetWebCode));
            searchContent.AddAttribute(8, "SearchTerm", _webCodeValidationModel.WebCode);
            // Writes the typed term straight into the validation model, so the search reads the
            // latest text without any other binding.
            searchContent.AddAttribute(9, "SearchTermChanged", EventCallback.Factory.Create<string>(this, (string value) => _webCodeValidationModel.WebCode = value));
            searchContent.CloseComponent();
        }));
        builder.CloseComponent();

        if (!HideInfoButton)
        {
            builder.OpenComponent<InfoButton>(10);
            builder.AddAttribute(11, "Title", _localizer["{0} Information", _webCodeName].Value);
            builder.AddAttribute(12, "Content", _webCodeInformation);
            builder.AddAttribute(13, "ButtonText", _localizer["What is a {0}?", _webCodeName].Value);
            builder.CloseComponent();
        }

        if (_webCodeEntered)
        {
            // This form has no submit handler; it is validated on demand through the captured
            // reference in IsValid and ConfirmWebCode.
            builder.OpenComponent<BootstrapEditForm>(14);
            builder.AddAttribute(15, "Model", (object)_relationshipValidationModel);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(formContent =>
            {
                formContent.OpenElement(17, "div");
                formContent.AddAttribute(18, "class", "mb-2");
                formContent.OpenComponent<TextInput>(19);
                // The guest fields are disabled displays of the masked details returned by the
                // search; the user cannot edit them.
                formContent.AddAttribute(20, "Value", _webCodeGuestDetails.FirstName);
                formContent.AddAttribute(21, "DisplayName", _localizer["First Name"].Value);
                formContent.AddAttribute(22, "ValueExpression", (Expression<Func<string>>)(() => _webCodeGuestDetails.FirstName));
                formContent.AddAttribute(23, "ValidateFor", (Expression<Func<string>>)(() => _webCodeGuestDetails.FirstName));
                formContent.AddAttribute(24, "Disabled", true);
                formContent.CloseComponent();
                formContent.CloseElement();
                formContent.AddMarkupContent(25, "\r\n        ");

                formContent.OpenElement(26, "div");
                formContent.AddAttribute(27, "class", "mb-2");
                formContent.OpenComponent<TextInput>(28);
                formContent.AddAttribute(29, "Value", _webCodeGuestDetails.LastName);
                formContent.AddAttribute(30, "DisplayName", _localizer["Last Name"].Value);
                formContent.AddAttribute(31, "ValueExpression", (Expression<Func<string>>)(() => _webCodeGuestDetails.LastName));
                formContent.AddAttribute(32, "ValidateFor", (Expression<Func<string>>)(() => _webCodeGuestDetails.LastName));
                formContent.AddAttribute(33, "Disabled", true);
                formContent.CloseComponent();
                formContent.CloseElement();
                formContent.AddMarkupContent(34, "\r\n        ");

                formContent.OpenElement(35, "div");
                formContent.AddAttribute(36, "class", "mb-2");
                formContent.OpenComponent<TextInput>(37);
                formContent.AddAttribute(38, "Value", _webCodeGuestDetails.DateOfBirth);
                formContent.AddAttribute(39, "DisplayName", _localizer["Date Of Birth"].Value);
                formContent.AddAttribute(40, "ValueExpression", (Expression<Func<string>>)(() => _webCodeGuestDetails.DateOfBirth));
                formContent.AddAttribute(41, "ValidateFor", (Expression<Func<string>>)(() => _webCodeGuestDetails.DateOfBirth));
                formContent.AddAttribute(42, "Disabled", true);
                formContent.CloseComponent();
                formContent.CloseElement();
                formContent.AddMarkupContent(43, "\r\n        ");

                formContent.OpenElement(44, "div");
                formContent.AddAttribute(45, "class", "mb-2");
                formContent.OpenComponent<TextInput>(46);
                formContent.AddAttribute(47, "Value", _webCodeGuestDetails.Email);
                formContent.AddAttribute(48, "DisplayName", _localizer["Contact Email"].Value);
                formContent.AddAttribute(49, "ValueExpression", (Expression<Func<string>>)(() => _webCodeGuestDetails.Email));
                formContent.AddAttribute(50, "ValidateFor", (Expression<Func<string>>)(() => _webCodeGuestDetails.Email));
                formContent.AddAttribute(51, "Disabled", true);
                formContent.CloseComponent();
                formContent.CloseElement();
                formContent.AddMarkupContent(52, "\r\n        ");

                formContent.OpenElement(53, "div");
                formContent.AddAttribute(54, "class", "mb-2");
                formContent.OpenComponent<TextInput>(55);
                formContent.AddAttribute(56, "Value", _webCodeGuestDetails.PhoneNumber);
                formContent.AddAttribute(57, "DisplayName", _localizer["Phone Number"].Value);
                formContent.AddAttribute(58, "ValueExpression", (Expression<Func<string>>)(() => _webCodeGuestDetails.PhoneNumber));
                formContent.AddAttribute(59, "ValidateFor", (Expression<Func<string>>)(() => _webCodeGuestDetails.PhoneNumber));
                formContent.AddAttribute(60, "Disabled", true);
                formContent.CloseComponent();
                formContent.CloseElement();
                formContent.AddMarkupContent(61, "\r\n        ");

                formContent.OpenElement(62, "div");
                formContent.AddAttribute(63, "class", "mb-2");
                formContent.OpenComponent<SelectInput<int?>>(64);
                formContent.AddAttribute(65, "DisplayName", _localizer["Relationship"].Value);
                formContent.AddAttribute(66, "Required", true);
                // Locked once confirmed, so the relationship sent to the parent cannot change
                // afterwards without a reset.
                formContent.AddAttribute(67, "Disabled", _webCodeConfirmed);
                formContent.AddAttribute(68, "ValidateFor", (Expression<Func<int?>>)(() => _relationshipValidationModel.RelationshipId));
                formContent.AddAttribute(69, "Value", (object)_relationshipValidationModel.RelationshipId);
                formContent.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => _relationshipValidationModel.RelationshipId = value));
                formContent.AddAttribute(71, "ValueExpression", (Expression<Func<int?>>)(() => _relationshipValidationModel.RelationshipId));
                formContent.AddAttribute(72, "ChildContent", (RenderFragment)(optionsContent =>
                {
                    optionsContent.OpenComponent<SelectInputOption<int?>>(73);
                    // The first option has a null value, meaning nothing is picked; IsValid and
                    // ConfirmWebCode both reject a null RelationshipId.
                    optionsContent.AddAttribute(74, "Value", (object)default(int?));
                    optionsContent.AddAttribute(75, "ChildContent", (RenderFragment)(optionText => optionText.AddContent(76, _localizer["Please Select"].Value)));
                    optionsContent.CloseComponent();
                    // Sequence numbers 77 to 80 repeat for each relationship, as loops in render
                    // trees do; the options are matched by position between renders.
                    foreach (var relationship in _relationshipOptions)
                    {
                        optionsContent.OpenComponent<SelectInputOption<int?>>(77);
                        // Cast to int? so the value type matches SelectInputOption<int?> and the
                        // RelationshipId it writes back to.
                        optionsContent.AddAttribute(78, "Value", (object)(int?)relationship.Id);
                        optionsContent.AddAttribute(79, "ChildContent", (RenderFragment)(optionText => optionText.AddContent(80, relationship.Description)));
                        optionsContent.CloseComponent();
                    }
                }));
                formContent.CloseComponent();
                formContent.CloseElement();
            }));
            // Gives IsValid and ConfirmWebCode the form to validate; the reference is only set
            // after this section has rendered.
            builder.AddComponentReferenceCapture(81, value => _relationshipForm = (BootstrapEditForm)value);
            builder.CloseComponent();
        }

        // The buttons disappear once confirmed, so each confirmation is made only once until the
        // next search or reset.
        if (ShowButtons && _webCodeEntered && !_webCodeConfirmed)
        {
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "d-flex justify-content-end gap-2");
            builder.OpenComponent<Button>(84);
            builder.AddAttribute(85, "Variant", (object)Variant.Secondary);
            builder.AddAttribute(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(87, "ChildContent", (RenderFragment)(buttonText => buttonText.AddContent(88, _localizer["Cancel"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(89, "\r\n        ");
            builder.OpenComponent<Button>(90);
            builder.AddAttribute(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmWebCode));
            builder.AddAttribute(92, "ChildContent", (RenderFragment)(buttonText => buttonText.AddContent(93, _localizer["Confirm {0}", _webCodeName].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void OnInput(ChangeEventArgs e)
    {
        // A blank or whitespace input leaves the previous code in place instead of clearing it.
        if (!String.IsNullOrWhiteSpace(e.Value?.ToString()))
        {
            _webCodeValidationModel.WebCode = e.Value.ToString();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // Runs once when the component initialises. A missing settings section leaves the display
        // name, help text and guest list name null.
        var defaultBootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        _relationshipOptions = defaultBootstrapInfo.Relationships;
        _webCodeName = defaultBootstrapInfo.WebCodeSettings?.WebCodeDisplayName ?? default!;
        _webCodeInformation = defaultBootstrapInfo.WebCodeSettings?.WebCodeHelpText ?? default!;
        _associatedGuestName = defaultBootstrapInfo.Settings?.AssociatedGuestName ?? default!;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Handles one search. Each search starts from a clean state, so earlier details, errors and
    /// confirmation never carry over; the search term itself is kept.
    /// </summary>
    private async Task SearchForWebCode()
    {
        ResetComponentState();
        _isSearching = true;
        try
        {
            var response = await _searchMonitor.RunTask(_guestPassApi.FindGuestByWebCode(_webCodeValidationModel.WebCode));
            if (response.WebCodeValid)
            {
                // A valid code for a guest already in the parent's list is treated as an error.
                // The masked name may be absent, so an empty string stands in for it in the
                // message.
                if (WebCodeAssociated(AssociatedGuests, response.GuestId))
                {
                    _showWebCodeError = true;
                    _validationMessage = _localizer["{0} is already in your {1} list, please select the guest from {1} list or enter another {2}", response.MaskedGuestDetails?.FullName ?? "", _associatedGuestName, _webCodeName];
                }
                else
                {
                    // Success path: the guest id, masked details and the entered flag are stored
                    // before the parent is notified, so the parent can read WebCodeGuestId inside
                    // its handler.
                    WebCodeGuestId = response.GuestId;
                    _webCodeGuestDetails = response.MaskedGuestDetails;
                    _webCodeEntered = true;
                    await OnValidWebCodeEntered.InvokeAsync();
                }
            }
            else
            {
                _showWebCodeError = true;
                // The server's own message is preferred; a localised fallback is used only when it
                // is null.
                _validationMessage = response.ValidationMessage ?? _localizer["We are unable to link this pass"];
            }

        }
        catch (Exception ex)
        {
            // Any exception from the API call becomes an error banner showing the exception
            // message rather than escaping the handler.
            _showWebCodeError = true;
            _validationMessage = ex.Message;
        }
        _isSearching = false;
        // One banner covers all three failure paths (already linked, invalid code, exception); a
        // success opens none.
        if (_showWebCodeError)
        {
            _bannerService.Open(_localizer[_validationMessage], BannerVariant.Error);
        }
        StateHasChanged();
    }

    /// <summary>
    /// Bound to the search bar's clear action. Unlike Cancel, it raises OnClearWebCode and
    /// re-renders itself.
    /// </summary>
    public async Task ResetWebCode()
    {
        ResetComponentState();
        _webCodeValidationModel.WebCode = string.Empty;
        await OnClearWebCode.InvokeAsync();
        StateHasChanged();
    }
    /// <summary>
    /// True only when all four hold: the relationship form has rendered, it validates, a
    /// relationship is picked and a guest id is loaded. After a reset WebCodeGuestId is null, so
    /// this is false even though the old form reference remains.
    /// </summary>
    public bool IsValid()
    {
        if (_relationshipForm != null && _relationshipForm.Validate(false))
        {
            if (_relationshipValidationModel.RelationshipId.HasValue)
            {
                return WebCodeGuestId.HasValue;
            }
        }
        return false;
    }

    public async Task ConfirmWebCode()
    {
        // The form reference exists only after the relationship section has rendered, which
        // happens only once a valid, unlinked code was found. Before that, confirming does
        // nothing, and so does confirming after a reset or a failed search.
        if (_relationshipForm == null || !WebCodeGuestId.HasValue)
        {
            return;
        }

        if (_relationshipForm.Validate(false) && _relationshipValidationModel.RelationshipId.HasValue)
        {
            // The parent is notified before the confirmed flag is set. If the callback throws, the
            // component stays unconfirmed and the buttons and picker remain usable. The ! is safe
            // because a relationship was checked to be picked above.
            await OnWebCodeConfirmed.InvokeAsync((_webCodeValidationModel.WebCode, _relationshipValidationModel.RelationshipId!.Value));
            _webCodeConfirmed = true;
        }

        StateHasChanged();
    }

    /// <summary>
    /// Same reset as ResetWebCode but raises OnCancel instead, and does not call StateHasChanged
    /// itself.
    /// </summary>
    public async Task Cancel()
    {
        ResetComponentState();
        _webCodeValidationModel.WebCode = string.Empty;
        await OnCancel.InvokeAsync();
    }

    /// <summary>
    /// Clears the flags, guest id and details, and swaps in a new relationship model so any earlier
    /// choice is dropped. The search term, the last validation message and the form reference are
    /// not touched here.
    /// </summary>
    public void ResetComponentState()
    {
        _showWebCodeError = false;
        _webCodeEntered = false;
        _webCodeConfirmed = false;
        WebCodeGuestId = null;
        _webCodeGuestDetails = new MaskedGuestDetails();
        _relationshipValidationModel = new WebCodeRelationshipValidationModel();
    }

    /// <summary>
    /// With a null list or no guest id nothing counts as associated. Example: guestId 42 with a
    /// profile whose CoreGuestId is 42 returns true.
    /// </summary>
    private bool WebCodeAssociated(IEnumerable<SimpleGuestProfile> associatedGuests, int? guestId)
    {
        if (associatedGuests == null || !guestId.HasValue)
            return false;
        return associatedGuests.Any(g => g.CoreGuestId == guestId);
    }
}
