/*
 * Renders one waiver row at checkout. The row shows the waiver name and a sign button and, unless
 * the purchaser must sign, three radio options for where the waiver link goes, plus an email input
 * validated through an EditForm. On initialization it copies WaiverInfo and the guest parameters
 * into a private GuestWaiverEmailValidationModel, picks a default send mode, passes the model to
 * the parent through GuestWaiverEmailValidationModelCallback, and only then creates the
 * EditContext the form binds to. Each later radio or email change mutates that same model
 * instance, recomputes its Valid flag and passes the same instance to the callback again.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout.ValidationModels;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using Evberel.Components.Client;


namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;
/// <summary>
/// The tree is built by hand in BuildRenderTree. Each sequence number given to the builder must
/// stay fixed for its position so the renderer can diff one render against the next.
/// </summary>
public class WaiverLine : ComponentBase
{
    /// <summary>
    /// the waiverInfo for this component
    /// </summary>
    [Parameter]
    public WaiverInfo WaiverInfo { get; set; }

    /// <summary>
    /// Copied into the validation model once, in OnInitializedAsync. A later change to this
    /// parameter does not reach the model.
    /// </summary>
    [Parameter] public int? GuestId { get; set; }
    /// <summary>
    /// masked waiver guest email
    /// stored in the cart item in memory
    /// should NOT be stored in memory 
    /// and CANNOT be persisted in the database
    /// </summary>
    [Parameter] public string? MaskedWaiverGuestEmail { get; set; }
    /// <summary>
    /// can only be signed and sent to the purchaser
    /// </summary>
    [Parameter] public bool MustBeSignedByPurchaser { get; set; } = false;
    /// <summary>
    /// can only be signed and sent to guests
    /// </summary>
    [Parameter] public bool MustBeSignedByOthers { get; set; } = false;

    /// <summary>
    /// When true, the sign button, the other-email radio and the email input are disabled, and the
    /// purchaser option shows "Send to purchaser" instead of the forwarding text.
    /// </summary>
    [Parameter] public bool GsModeEnabled { get; set; } = false;

    /// <summary>
    /// Wraps the validation model. It is assigned only after the first callback to the parent has
    /// been awaited, so it is null before that.
    /// </summary>
    private EditContext _editContext;
    private Radio _guestWaiverEmailRadio;
    /// <summary>
    /// Built from the waiver id, so each row's three radios form their own group and do not uncheck
    /// radios in other rows.
    /// </summary>
    private string _radioButtonName;
    private EditForm _ref;
    /// <summary>
    /// Set once from MaskedWaiverGuestEmail. It enables the send-to-guest radio and chooses the
    /// default send mode for unsigned waivers.
    /// </summary>
    private bool _hasMaskedGuestEmail = false;
    /// <summary>
    /// A single instance that the parent callbacks, the EditContext and the input's ValueExpression
    /// all refer to. The handlers change it in place rather than replacing it.
    /// </summary>
    private GuestWaiverEmailValidationModel _guestWaiverEmailValidationModel { get; set; } = new GuestWaiverEmailValidationModel();

    [Parameter]
    /// <summary>
    /// returns the Model containing the WaiverId, GuestId and WaiverEmail and a validation property
    /// </summary>
    public EventCallback<GuestWaiverEmailValidationModel> GuestWaiverEmailValidationModelCallback { get; set; }

    /// <summary>
    /// returns the WaiverId, and it's Validation state
    /// </summary>
    [Parameter]
    public EventCallback<(int, bool)> ValidationCallback { get; set; }

    [Parameter]
    public EventCallback<WaiverInfo> OnSignWaiverButtonPressed { get; set; }

    [Inject]
    private IStringLocalizer<WaiverLine> _localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "d-flex justify-content-between align-items-baseline");
        builder.OpenComponent<Text>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, WaiverInfo.Name)));
        builder.CloseComponent();
        // When only guests may sign, the sign button is left out. Otherwise it is disabled once
        // the waiver is signed or while GsModeEnabled is set.
        if (!MustBeSignedByOthers)
        {
            builder.OpenComponent<Button>(6);
            builder.AddAttribute(7, "Disabled", WaiverInfo.Signed || GsModeEnabled);
            builder.AddAttribute(8, "Size", ButtonSize.Small);
            builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSignWaiverButtonPressed.InvokeAsync(WaiverInfo)));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, GetWaiverSignButtonText())));
            builder.CloseComponent();
        }
        builder.CloseElement();

        // When the purchaser must sign, the whole send-mode block is skipped. The handlers then
        // never run, and the model keeps the send mode set during initialization.
        if (!MustBeSignedByPurchaser)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-column gap-2 w-100");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex justify-content-between");
            builder.OpenComponent<Radio>(16);
            builder.AddAttribute(17, "Name", _radioButtonName);
            // The guest option cannot be chosen without a masked email. This matches
            // initialization, which falls back to SendToPurchaser in that case.
            builder.AddAttribute(18, "Disabled", !_hasMaskedGuestEmail || WaiverInfo.Signed);
            // On a signed waiver no radio renders as checked, whatever send mode the model holds.
            builder.AddAttribute(19, "Checked", !WaiverInfo.Signed && _guestWaiverEmailValidationModel.WaiverSendMode == WaiverSendMode.SendToGuest);
            // The bool passed by CheckedChanged is ignored; selecting a radio simply records that
            // radio's own mode.
            builder.AddAttribute(20, "CheckedChanged", EventCallback.Factory.Create<bool>(this, () => HandleValueChanged(WaiverSendMode.SendToGuest)));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(22, _localizer["Send to"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<Text>(24);
            builder.AddAttribute(25, "DisableMargin", true);
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, _hasMaskedGuestEmail ? MaskedWaiverGuestEmail : _localizer["no email address available"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<Radio>(29);
            builder.AddAttribute(30, "Name", _radioButtonName);
            builder.AddAttribute(31, "Checked", !WaiverInfo.Signed && _guestWaiverEmailValidationModel.WaiverSendMode == WaiverSendMode.SendToPurchaser);
            builder.AddAttribute(32, "CheckedChanged", EventCallback.Factory.Create<bool>(this, () => HandleValueChanged(WaiverSendMode.SendToPurchaser)));
            builder.AddAttribute(33, "Disabled", WaiverInfo.Signed);
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(35, (GsModeEnabled ? _localizer["Send to purchaser"] : _localizer["Send to me and I will forward it on"]).Value)));
            builder.CloseComponent();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "d-flex flex-wrap justify-content-between align-items-baseline gap-2");
            builder.OpenComponent<Radio>(39);
            builder.AddAttribute(40, "Name", _radioButtonName);
            builder.AddAttribute(41, "Disabled", GsModeEnabled || WaiverInfo.Signed);
            builder.AddAttribute(42, "Checked", !WaiverInfo.Signed && _guestWaiverEmailValidationModel.WaiverSendMode == WaiverSendMode.SendToEmail);
            builder.AddAttribute(43, "CheckedChanged", EventCallback.Factory.Create<bool>(this, () => HandleValueChanged(WaiverSendMode.SendToEmail)));
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddContent(45, _localizer["Send to another email address"].Value)));
            // Keeps a reference to the other-email radio component. Nothing else in this class
            // reads it.
            builder.AddComponentReferenceCapture(46, value => _guestWaiverEmailRadio = (Radio)value);
            builder.CloseComponent();

            builder.OpenComponent<EditForm>(48);
            // Shares the component's EditContext, so Validate on the captured form checks the same
            // model the parent receives.
            builder.AddAttribute(49, "EditContext", _editContext);
            builder.AddAttribute(50, "class", "col-12 col-md-6");
            builder.AddAttribute(51, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(52);
                form.CloseComponent();
                form.OpenComponent<TextInput>(54);
                form.AddAttribute(55, "class", "input--border");
                form.AddAttribute(56, "Value", _guestWaiverEmailValidationModel.WaiverEmail);
                form.AddAttribute(57, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleEmailChanged));
                form.AddAttribute(58, "Disabled", GsModeEnabled || WaiverInfo.Signed);
                form.AddAttribute(59, "ValueExpression", (Expression<Func<string>>)(() => _guestWaiverEmailValidationModel.WaiverEmail));
                form.AddAttribute(60, "Placeholder", _localizer["Enter email address to send link to waiver to"].Value);
                form.AddAttribute(61, "ValidateFor", (Expression<Func<string>>)(() => _guestWaiverEmailValidationModel.WaiverEmail));
                // Validation messages for the address show only while the other-email mode is
                // selected and the waiver is unsigned.
                form.AddAttribute(62, "HideValidationMessage", WaiverInfo.Signed || _guestWaiverEmailValidationModel.WaiverSendMode != WaiverSendMode.SendToEmail);
                form.CloseComponent();
            }));
            // Captures the EditForm so the handlers can call Validate through its EditContext.
            // While it is still null, the handlers treat the model as invalid.
            builder.AddComponentReferenceCapture(63, value => _ref = (EditForm)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        // A server-side message carried on WaiverInfo is shown under the row, outside the
        // send-mode block, so it appears even when the purchaser must sign.
        if (!string.IsNullOrEmpty(WaiverInfo.ValidationErrorMessage))
        {
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "text-danger");
            builder.OpenComponent<Text>(66);
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(content => content.AddContent(68, WaiverInfo.ValidationErrorMessage)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected async override Task OnInitializedAsync()
    {
        // For example, a waiver with Id 7 gets the group name WaiverSendMode-7.
        _radioButtonName = $"WaiverSendMode-{WaiverInfo.Id}";
        _hasMaskedGuestEmail = !string.IsNullOrEmpty(MaskedWaiverGuestEmail);

        _guestWaiverEmailValidationModel.WaiverId = WaiverInfo.Id;
        _guestWaiverEmailValidationModel.GuestId = GuestId;
        _guestWaiverEmailValidationModel.WaiverEmail = WaiverInfo.WaiverEmail;
        _guestWaiverEmailValidationModel.Signed = WaiverInfo.Signed;
        _guestWaiverEmailValidationModel.SendSignedCopy = WaiverInfo.SendSignedCopy;
        _guestWaiverEmailValidationModel.SendSignedCopyEmail = WaiverInfo.SendSignedCopyEmail;

        // A signed waiver keeps the model's default send mode. An unsigned one goes to the guest
        // when a masked email exists and to the purchaser otherwise.
        if (!WaiverInfo.Signed)
        {
            _guestWaiverEmailValidationModel.WaiverSendMode = _hasMaskedGuestEmail
                ? ViewModel.Shared.Models.Waivers.WaiverSendMode.SendToGuest
                : ViewModel.Shared.Models.Waivers.WaiverSendMode.SendToPurchaser;
        }

        // The parent gets the model before any validation has run, so Valid still holds the
        // model's default here.
        await GuestWaiverEmailValidationModelCallback.InvokeAsync(_guestWaiverEmailValidationModel);
        _editContext = new EditContext(_guestWaiverEmailValidationModel);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Guest and purchaser modes need no typed address, so they count as valid without validating.
    /// The other-email mode runs the form's data-annotation validation on the current address.
    /// </summary>
    private async void HandleValueChanged(WaiverSendMode sendMode)
    {
        _guestWaiverEmailValidationModel.WaiverSendMode = sendMode;

        if (sendMode != WaiverSendMode.SendToEmail)
        {
            _guestWaiverEmailValidationModel.Valid = true;
        }
        else
        {
            // If the form has not been captured yet, the null checks fall through and Valid
            // becomes false.
            _guestWaiverEmailValidationModel.Valid = _ref?.EditContext?.Validate() ?? false;
        }

        await GuestWaiverEmailValidationModelCallback.InvokeAsync(_guestWaiverEmailValidationModel);
    }
    /// <summary>
    /// Stores the typed address and revalidates the whole model, whichever send mode is selected,
    /// then reports the model to the parent.
    /// </summary>
    private async void HandleEmailChanged(string email)
    {
        _guestWaiverEmailValidationModel.WaiverEmail = email;
        _guestWaiverEmailValidationModel.Valid = _ref?.EditContext?.Validate() ?? false;
        await GuestWaiverEmailValidationModelCallback.InvokeAsync(_guestWaiverEmailValidationModel);
    }

    /// <summary>
    /// Maps the two flags to a label: unsigned gives "Read and Sign Now", signed gives "Signed",
    /// and signed with PreviouslySigned gives "Previously Signed".
    /// </summary>
    private string GetWaiverSignButtonText()
    {
        if (!WaiverInfo.Signed)
        {
            return $"{_localizer["Read and Sign Now"]}";
        }
        else if (WaiverInfo.Signed && !WaiverInfo.PreviouslySigned)
        {
            return $"{_localizer["Signed"]}";
        }
        else if (WaiverInfo.Signed && WaiverInfo.PreviouslySigned)
        {
            return $"{_localizer["Previously Signed"]}";
        }

        return $"{_localizer["Read and Sign Now"]}";
    }
}
