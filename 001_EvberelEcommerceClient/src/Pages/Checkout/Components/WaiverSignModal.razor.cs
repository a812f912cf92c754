/*
 * Renders a modal in which a guest reads a waiver's HTML content, fills in or reviews signer
 * details, and signs it. The markup is built by hand in BuildRenderTree and bound to one
 * WaiverSignDetails object through an EditContext created in OnInitialized. OnInitialized also
 * decides whether signer details are shown and, outside review mode, prefills them from
 * WaiverSignee. Confirm adds cross-field checks to a separate ValidationMessageStore and then
 * closes the modal with the details as its result if the whole context validates. In review mode
 * the inputs are disabled and the only action besides Close is ReviewModeSendEmailCopy.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class WaiverSignModal : ComponentBase
{
    /// <summary>
    /// Supplied by the enclosing modal host and used to end the modal, either with Cancel or with
    /// Close and a result.
    /// </summary>
    [CascadingParameter] public ModalInstance Instance { get; set; } = null!;

    [Parameter] public WaiverSignDetails WaiverSignDetails { get; set; } = null!;

    /// <summary>
    /// The person signing; when null, signer details are shown and nothing is prefilled.
    /// </summary>
    [Parameter] public WaiverSignee? WaiverSignee { get; set; }
    
    /// <summary>
    /// When set, the sign date is rendered below the signature.
    /// </summary>
    [Parameter] public DateTime? DateSigned { get; set; }
    
    /// <summary>
    /// Read-only display of an existing signature: inputs are disabled, the signature pad is
    /// replaced by the stored image, and the footer offers an email copy instead of Confirm.
    /// </summary>
    [Parameter] public bool ReviewMode { get; set; }

    [Inject] private IStringLocalizer<SharedLocalization> _sharedLocalizer { get; set; } = null!;

    /// <summary>
    /// The object every input binds to, the EditContext model, and the value handed to
    /// Instance.Close.
    /// </summary>
    private WaiverSignDetails _waiverSignDetails = null!;

    private EditContext _editContext = null!;

    /// <summary>
    /// Holds the cross-field messages added in Confirm, kept apart from the messages produced by
    /// DataAnnotationsValidator.
    /// </summary>
    private ValidationMessageStore _validationMessageStore = null!;

    /// <summary>
    /// Fallback label for the legal-conditions checkbox; OnInitialized replaces it with the
    /// localized text formatted with the subject's name.
    /// </summary>
    private string _defaultLegalConditionsText = "Under penalty of perjury, I hereby certify that I am the parent or legal guardian of {0}";

    /// <summary>
    /// True unless a known, non-anonymous signee is signing for themselves outside an email link;
    /// see OnInitialized.
    /// </summary>
    private bool _showSignerDetails;

    private bool _signerNameRequired;

    /// <summary>
    /// Sequence numbers are hard-coded and each one must stay unique and tied to its source
    /// position so Blazor's diffing can match frames between renders; new markup needs fresh
    /// numbers rather than reused or renumbered ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column justify-content-between h-100");

        builder.OpenElement(2, "div");
        builder.OpenComponent<Text>(3);
        builder.AddAttribute(4, "Typography", Typography.H2);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(title =>
            title.AddContent(6, _waiverSignDetails.TemplateName)));
        builder.CloseComponent();
        builder.OpenComponent<Text>(7);
        builder.AddAttribute(8, "Typography", Typography.H3);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(subtitle =>
            subtitle.AddContent(10, _sharedLocalizer["For: {0}", _waiverSignDetails.SubjectFullName].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "pb-3 overflow-auto");
        builder.OpenComponent<Text>(13);
        builder.AddAttribute(14, "Typography", Typography.Body1);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
            content.AddContent(16, new MarkupString(_waiverSignDetails.HtmlContent ?? ""))));
        builder.CloseComponent();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "pb-2");
        builder.OpenComponent<Divider>(19);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<EditForm>(20);
        builder.AddAttribute(21, "EditContext", _editContext);
        builder.AddAttribute(22, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Confirm));
        // The form lays out, in order: legal-conditions checkbox, optional signer details, subject
        // heading, name and text confirmations, signature, sign date, and the bottom email-copy
        // checkbox.
        builder.AddAttribute(23, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<DataAnnotationsValidator>(24);
            form.CloseComponent();

            // Checkbox values are nullable, so null means never touched, which Confirm treats
            // differently from an explicit false.
            if (_waiverSignDetails.LegalConditionsAcknowledgedRequired)
            {
                form.OpenComponent<Checkbox>(25);
                form.AddAttribute(26, "class", "input--border");
                form.AddAttribute(27, "Required", true);
                form.AddAttribute(28, "ValidateFor",
                    (Expression<Func<bool?>>)(() => _waiverSignDetails.HasLegalConditionsAcknowledged));
                form.AddAttribute(29, "Disabled", ReviewMode);
                form.AddAttribute(30, "Value", _waiverSignDetails.HasLegalConditionsAcknowledged);
                form.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<bool?>(this,
                    value => { _waiverSignDetails.HasLegalConditionsAcknowledged = value; }));
                form.AddAttribute(32, "ValueExpression",
                    (Expression<Func<bool?>>)(() => _waiverSignDetails.HasLegalConditionsAcknowledged));
                form.AddAttribute(33, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(34,
                        _sharedLocalizer[_waiverSignDetails.LegalConditionsForMinors ?? _defaultLegalConditionsText].Value)));
                form.CloseComponent();
            }

            // Always true in review mode, so reviewers always see who signed.
            if (_showSignerDetails)
            {
                form.OpenComponent<Text>(35);
                form.AddAttribute(36, "Typography", Typography.H4);
                form.AddAttribute(37, "ChildContent", (RenderFragment)(heading =>
                    heading.AddContent(38, _sharedLocalizer["Signer Details"].Value)));
                form.CloseComponent();

                form.OpenComponent<TextInput>(39);
                form.AddAttribute(40, "class", "input--border");
                form.AddAttribute(41, "DisplayName", _sharedLocalizer["Signer Full Name"].Value);
                // Only the signer-name field's required flag follows _signerNameRequired; the
                // email field is always marked required and the phone field never is.
                form.AddAttribute(42, "Required", _signerNameRequired);
                form.AddAttribute(43, "ValidateFor", (Expression<Func<string>>)(() => _waiverSignDetails.SignerName));
                form.AddAttribute(44, "Disabled", ReviewMode);
                form.AddAttribute(45, "Value", _waiverSignDetails.SignerName);
                form.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    value => { _waiverSignDetails.SignerName = value; }));
                form.AddAttribute(47, "ValueExpression", (Expression<Func<string>>)(() => _waiverSignDetails.SignerName));
                form.CloseComponent();

                form.OpenComponent<TextInput>(48);
                form.AddAttribute(49, "class", "input--border");
                form.AddAttribute(50, "DisplayName", _sharedLocalizer["Signer Phone Number"].Value);
                form.AddAttribute(51, "ValidateFor", (Expression<Func<string>>)(() => _waiverSignDetails.PhoneNumber));
                form.AddAttribute(52, "Disabled", ReviewMode);
                form.AddAttribute(53, "Value", _waiverSignDetails.PhoneNumber);
                form.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    value => { _waiverSignDetails.PhoneNumber = value; }));
                form.AddAttribute(55, "ValueExpression", (Expression<Func<string>>)(() => _waiverSignDetails.PhoneNumber));
                form.CloseComponent();

                form.OpenComponent<TextInput>(56);
                form.AddAttribute(57, "class", "input--border");
                form.AddAttribute(58, "DisplayName", _sharedLocalizer["Signer Email Address"].Value);
                form.AddAttribute(59, "Required", true);
                form.AddAttribute(60, "ValidateFor", (Expression<Func<string>>)(() => _waiverSignDetails.EmailAddress));
                form.AddAttribute(61, "Disabled", ReviewMode);
                form.AddAttribute(62, "Value", _waiverSignDetails.EmailAddress);
                form.AddAttribute(63, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    value => { _waiverSignDetails.EmailAddress = value; }));
                form.AddAttribute(64, "ValueExpression", (Expression<Func<string>>)(() => _waiverSignDetails.EmailAddress));
                form.CloseComponent();

                // Rendering this checkbox here only when signer details are shown, and the one
                // near the end only when they are hidden, ensures at most one SendSignedCopy
                // checkbox appears; in review mode neither appears.
                if (!ReviewMode)
                {
                    form.OpenComponent<Checkbox>(65);
                    form.AddAttribute(66, "class", "input--border");
                    form.AddAttribute(67, "ValidateFor", (Expression<Func<bool?>>)(() => _waiverSignDetails.SendSignedCopy));
                    form.AddAttribute(68, "Value", _waiverSignDetails.SendSignedCopy);
                    form.AddAttribute(69, "ValueChanged", EventCallback.Factory.Create<bool?>(this,
                        value => { _waiverSignDetails.SendSignedCopy = value; }));
                    form.AddAttribute(70, "ValueExpression", (Expression<Func<bool?>>)(() => _waiverSignDetails.SendSignedCopy));
                    form.AddAttribute(71, "ChildContent", (RenderFragment)(label =>
                        label.AddContent(72, _sharedLocalizer["Email a copy of signed waiver to me"].Value)));
                    form.CloseComponent();
                }
            }

            form.OpenComponent<Text>(73);
            form.AddAttribute(74, "Typography", Typography.H4);
            form.AddAttribute(75, "ChildContent", (RenderFragment)(heading =>
                heading.AddContent(76, _sharedLocalizer["Signing Waiver For: {0}", _waiverSignDetails.SubjectFullName].Value)));
            form.CloseComponent();

            // Also forced on in OnInitialized for anonymous guests.
            if (_waiverSignDetails.NameConfirmationRequired)
            {
                form.OpenComponent<TextInput>(77);
                form.AddAttribute(78, "class", "input--border");
                form.AddAttribute(79, "DisplayName", _sharedLocalizer["Enter signer full name to confirm"].Value);
                form.AddAttribute(80, "Required", true);
                // The placeholder shows the expected name, which is what Confirm compares the
                // entry against.
                form.AddAttribute(81, "Placeholder", _waiverSignDetails.SignerName);
                form.AddAttribute(82, "ValidateFor", (Expression<Func<string>>)(() => _waiverSignDetails.NameConfirmation));
                form.AddAttribute(83, "Disabled", ReviewMode);
                form.AddAttribute(84, "Value", _waiverSignDetails.NameConfirmation);
                form.AddAttribute(85, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    value => { _waiverSignDetails.NameConfirmation = value; }));
                form.AddAttribute(86, "ValueExpression", (Expression<Func<string>>)(() => _waiverSignDetails.NameConfirmation));
                form.CloseComponent();
            }

            if (_waiverSignDetails.ConfirmationTextRequired)
            {
                form.OpenComponent<TextInput>(87);
                form.AddAttribute(88, "class", "input--border");
                form.AddAttribute(89, "DisplayName",
                    _sharedLocalizer["Enter text '{0}' to confirm", _waiverSignDetails.ConfirmationTextToMatch].Value);
                form.AddAttribute(90, "Required", true);
                form.AddAttribute(91, "Placeholder", _waiverSignDetails.ConfirmationTextToMatch);
                form.AddAttribute(92, "ValidateFor", (Expression<Func<string>>)(() => _waiverSignDetails.ConfirmationText));
                form.AddAttribute(93, "Disabled", ReviewMode);
                form.AddAttribute(94, "Value", _waiverSignDetails.ConfirmationText);
                form.AddAttribute(95, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    value => { _waiverSignDetails.ConfirmationText = value; }));
                form.AddAttribute(96, "ValueExpression", (Expression<Func<string>>)(() => _waiverSignDetails.ConfirmationText));
                form.CloseComponent();
            }

            // Outside review mode the signature is captured; in review mode a stored signature is
            // shown as an image, and nothing is shown if it is null or empty.
            if (!ReviewMode)
            {
                form.OpenComponent<SignatureInput>(97);
                form.AddAttribute(98, "class", "input--border");
                form.AddAttribute(99, "DisplayName", _sharedLocalizer["Signature"].Value);
                // Whether a signature is mandatory comes from the template, not from this
                // component.
                form.AddAttribute(100, "Required", _waiverSignDetails.SignatureImageRequired);
                form.AddAttribute(101, "ValidateFor", (Expression<Func<string>>)(() => _waiverSignDetails.SignatureImage));
                form.AddAttribute(102, "Value", _waiverSignDetails.SignatureImage);
                form.AddAttribute(103, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    value => { _waiverSignDetails.SignatureImage = value; }));
                form.AddAttribute(104, "ValueExpression", (Expression<Func<string>>)(() => _waiverSignDetails.SignatureImage));
                form.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(_waiverSignDetails.SignatureImage))
            {
                form.OpenElement(105, "img");
                form.AddAttribute(106, "src", _waiverSignDetails.SignatureImage);
                form.CloseElement();
            }

            if (DateSigned.HasValue)
            {
                form.OpenComponent<Text>(107);
                form.AddAttribute(108, "ChildContent", (RenderFragment)(signed =>
                    signed.AddContent(109, _sharedLocalizer["Signed: {0}", DateSigned.Value.ToShortDateString()].Value)));
                form.CloseComponent();
            }

            // Covers the case where signer details are hidden, so the signee can still ask for an
            // emailed copy.
            if (!_showSignerDetails && !ReviewMode)
            {
                form.OpenComponent<Checkbox>(110);
                form.AddAttribute(111, "class", "input--border");
                form.AddAttribute(112, "ValidateFor", (Expression<Func<bool?>>)(() => _waiverSignDetails.SendSignedCopy));
                form.AddAttribute(113, "Value", _waiverSignDetails.SendSignedCopy);
                form.AddAttribute(114, "ValueChanged", EventCallback.Factory.Create<bool?>(this,
                    value => { _waiverSignDetails.SendSignedCopy = value; }));
                form.AddAttribute(115, "ValueExpression", (Expression<Func<bool?>>)(() => _waiverSignDetails.SendSignedCopy));
                form.AddAttribute(116, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(117, _sharedLocalizer["Email a copy of signed waiver to me"].Value)));
                form.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // The action row sits outside the EditForm, so the Confirm button calls Confirm directly
        // instead of relying on the form's submit.
        builder.OpenComponent<ModalActions>(118);
        builder.AddAttribute(119, "ChildContent", (RenderFragment)(actions =>
        {
            actions.OpenElement(120, "div");
            actions.AddAttribute(121, "class", "d-flex justify-content-end flex-wrap gap-2 w-100 mt-2");

            actions.OpenComponent<Button>(122);
            actions.AddAttribute(123, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            actions.AddAttribute(124, "Variant", Variant.Outlined);
            actions.AddAttribute(125, "ChildContent", (RenderFragment)(label =>
                label.AddContent(126, _sharedLocalizer["Close"].Value)));
            actions.CloseComponent();

            // Review mode swaps Confirm for a button that only requests an emailed copy.
            if (ReviewMode)
            {
                actions.OpenComponent<Button>(127);
                actions.AddAttribute(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReviewModeSendEmailCopy));
                actions.AddAttribute(129, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(130, _sharedLocalizer["Email a copy to me"].Value)));
                actions.CloseComponent();
            }
            else
            {
                actions.OpenComponent<Button>(131);
                actions.AddAttribute(132, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
                actions.AddAttribute(133, "Type", ButtonType.Submit);
                actions.AddAttribute(134, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(135, _sharedLocalizer["Confirm"].Value)));
                actions.CloseComponent();
            }

            actions.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Runs once, so the setup here is based on the parameter values at first render; later
    /// parameter changes do not rebuild the EditContext or re-run the prefill.
    /// </summary>
    protected override void OnInitialized()
    {
        _waiverSignDetails = WaiverSignDetails;
        // The message store must be created from this same EditContext so its messages count in
        // Validate and show next to the bound fields.
        _editContext = new EditContext(_waiverSignDetails);
        _validationMessageStore = new ValidationMessageStore(_editContext);

        // The localizer result converts to its string value; for example, with SubjectFullName
        // "Sam Lee" the default becomes "...legal guardian of Sam Lee" before any render uses it.
        _defaultLegalConditionsText =
            _sharedLocalizer[_defaultLegalConditionsText, _waiverSignDetails.SubjectFullName];

        // Example: a logged-in guest with GuestId 7 signing the waiver for subject 7, not
        // anonymous and not from an email link, gets false; signing for subject 9, or with no
        // signee, gets true.
        _showSignerDetails = ReviewMode || WaiverSignee == null || WaiverSignee.IsAnonymousGuest ||
                             WaiverSignee.GuestId != _waiverSignDetails.SubjectGuestId || WaiverSignee.IsFromEmailLink;

        // Signer name is only enforced (in Confirm) when the fields are visible, because a hidden
        // field could not be corrected.
        _signerNameRequired = _showSignerDetails;

        // Review mode keeps the stored details untouched; otherwise the signee's identity and
        // contact data overwrite whatever the details already held.
        if (!ReviewMode && WaiverSignee != null)
        {
            _waiverSignDetails.SigneeGuestId = WaiverSignee.GuestId;
            _waiverSignDetails.SignerName = WaiverSignee.FullName;
            _waiverSignDetails.EmailAddress = WaiverSignee.Email;
            _waiverSignDetails.PhoneNumber = WaiverSignee.PhoneNumber;
            
            // Anonymous guests must retype their name, which Confirm checks against the prefilled
            // SignerName.
            if (WaiverSignee.IsAnonymousGuest)
            {
                _waiverSignDetails.NameConfirmationRequired = true;
            }
        }
    }

    private void Close()
    {
        // Ends the modal with no result, leaving any edits out of the returned value.
        Instance.Cancel();
    }

    /// <summary>
    /// Each block clears its field's previous message before deciding whether to add one, so a
    /// corrected value no longer shows a stale error on the next attempt.
    /// </summary>
    private void Confirm()
    {
        _validationMessageStore.Clear(() => _waiverSignDetails.SignerName);

        // A null or empty name fails only when signer details are visible.
        if (_signerNameRequired && string.IsNullOrEmpty(_waiverSignDetails.SignerName))
        {
            _validationMessageStore.Add(() => _waiverSignDetails.SignerName,
                "Signer Full Name is required.");
        }

        _validationMessageStore.Clear(() => _waiverSignDetails.NameConfirmation);

        // An empty confirmation or empty signer name is not flagged here; only a present,
        // differing value is. The comparison is ordinal and case sensitive: "Ana Ruiz" against
        // "ana ruiz" adds the mismatch message.
        if (_waiverSignDetails.NameConfirmationRequired &&
            !string.IsNullOrEmpty(_waiverSignDetails.NameConfirmation)
            && !string.IsNullOrEmpty(_waiverSignDetails.SignerName)
            && _waiverSignDetails.NameConfirmation != _waiverSignDetails.SignerName)
        {
            _validationMessageStore.Add(() => _waiverSignDetails.NameConfirmation,
                "Name Confirmation does not match, please note that text is case sensitive.");
        }

        _validationMessageStore.Clear(() => _waiverSignDetails.ConfirmationText);

        // Same rule as the name check: only a non-empty entry that differs exactly from
        // ConfirmationTextToMatch is flagged.
        if (_waiverSignDetails.ConfirmationTextRequired &&
            !string.IsNullOrEmpty(_waiverSignDetails.ConfirmationText)
            && _waiverSignDetails.ConfirmationText !=
            _waiverSignDetails.ConfirmationTextToMatch)
        {
            _validationMessageStore.Add(() => _waiverSignDetails.ConfirmationText,
                "Confirmation Text does not match, please note that text is case sensitive.");
        }

        _validationMessageStore.Clear(() => _waiverSignDetails.HasLegalConditionsAcknowledged);

        // Only an explicit false fails here; a null value, meaning the box was never toggled,
        // passes this check.
        if (_waiverSignDetails.LegalConditionsAcknowledgedRequired &&
            _waiverSignDetails.HasLegalConditionsAcknowledged == false)
        {
            _validationMessageStore.Add(() => _waiverSignDetails.HasLegalConditionsAcknowledged,
                "You must certify that you can sign this waiver.");
        }

        // Validate also runs the data-annotation rules through DataAnnotationsValidator and
        // returns false while any message, including those added above, remains, so the modal
        // closes only when all checks pass.
        if (_editContext.Validate())
        {
            Instance.Close(_waiverSignDetails);
        }
    }

    /// <summary>
    /// Sets SendSignedCopy and returns the details as the modal result without running any
    /// validation.
    /// </summary>
    private void ReviewModeSendEmailCopy()
    {
        _waiverSignDetails.SendSignedCopy = true;
        Instance.Close(_waiverSignDetails);
    }
}
