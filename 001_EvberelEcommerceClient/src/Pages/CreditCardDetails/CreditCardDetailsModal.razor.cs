/*
 * Shows a modal form that collects a payment card's holder name, number, expiry and security code,
 * and closes the modal with those details once the number has been encrypted in the browser. On
 * initialization it fetches encryption details from the checkout payment API and fills the expiry
 * month and year lists. On the first render it hooks an expiry-date rule into the form's
 * validation, imports a JavaScript module and focuses the first-name input. Typing a card number
 * updates the detected card type and its localized label. A valid submit masks and encrypts the
 * number; an invalid submit shows a banner and lets the submit button disable while errors remain.
 */
#nullable disable warnings
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using static Evberel.Ecommerce.Client.Services.BootstrapEditForm;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.CreditCardDetails;

public class CreditCardDetailsModal : ComponentBase, IAsyncDisposable
{
    [Inject]  private IJSRuntime JS { get; set; }
    [Inject]  private ICheckoutPaymentApi _checkoutPaymentApi { get; set; }
    [Inject]  private IEvberelBannerService _bannerService { get; set; }
    [Inject]  private ICultureProvider _cultureProvider { get; set; }
    [Inject]  private IStringLocalizer<CreditCardDetailsModal> _localizer { get; set; }
    /// <summary>
    /// Cascaded from the hosting modal; Close hands the filled model back to the opener and Cancel
    /// ends the dialog without a result.
    /// </summary>
    [CascadingParameter]  public ModalInstance ModalInstance { get; set; }
    /// <summary>
    /// Shown as a formatted currency line only when greater than zero.
    /// </summary>
    [Parameter]  public decimal AmountToPay { get; set; }
    #region Private data
    /// <summary>
    /// The form's model: each input's ValueChanged callback writes straight into it, and
    /// HandleValidSubmit returns it through ModalInstance.Close.
    /// </summary>
    private Evberel.Ecommerce.ViewModel.Shared.Models.Payment.CreditCardDetails _paymentInfo = new Evberel.Ecommerce.ViewModel.Shared.Models.Payment.CreditCardDetails();
    /// <summary>
    /// Captured by the reference capture at the end of BuildRenderTree, so it is null until the
    /// first render has completed.
    /// </summary>
    private EditForm _editForm;
    private TextInput _firstNameInput;
    /// <summary>
    /// Null until the API call in OnInitializedAsync returns; HandleValidSubmit reads its HostTid
    /// and Key.
    /// </summary>
    private TriCardDogEncryptionDetailsResponse _encryptionDetails;
    private List<SelectOption> _availableCardTypes = new List<SelectOption>();
    private List<SelectOption> _expiryMonths = new();
    private List<SelectOption> _expiryYears = new();
    /// <summary>
    /// Null until the import in the first OnAfterRenderAsync finishes; Encrypt and the scroll call
    /// in HandleInvalidSubmit both go through it.
    /// </summary>
    private IJSObjectReference jsModule;
    /// <summary>
    /// Set by the first invalid submit and never cleared, so the submit button can only start
    /// disabling after the user has once submitted with errors.
    /// </summary>
    private bool _afterBadValidation = false;
    /// <summary>
    /// Label shown in the read-only card type field; the empty string leaves that field blank.
    /// </summary>
    private string _cardTypeDescription = "";
    /// <summary>
    /// Matches any run of whitespace, so "4111 1111\t1111" collapses to contiguous digits.
    /// </summary>
    private static readonly Regex _whitespace = new Regex(@"\s+");
    #endregion

    /// <summary>
    /// Builds the markup by hand, with a title, an optional amount line and the edit form. Each
    /// literal sequence number marks one fixed position in the tree so Blazor's diff can match
    /// elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "paymentCardTitle");
        builder.AddAttribute(2, "class", "w-100 d-flex justify-content-center text-center");
        builder.OpenComponent<Text>(3);
        builder.AddAttribute(4, "Typography", Typography.H3);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(title => title.AddContent(6, (string)_localizer["Payment Card Details"])));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "w-100 d-flex justify-content-center mb-2");
        // The wrapping div is always emitted, so the spacing below the title stays the same when
        // the amount line is left out.
        if (AmountToPay > 0)
        {
            builder.OpenComponent<Text>(10);
            builder.AddAttribute(11, "Typography", Typography.Subtitle2);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(amount => amount.AddContent(13, (string)_localizer["Amount: {0}", _cultureProvider.FormatCurrency(AmountToPay)])));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenComponent<EditForm>(15);
        builder.AddAttribute(16, "Model", _paymentInfo);
        // DataAnnotationsValidator plus the expiry rule wired in OnAfterRenderAsync decide which
        // of these two callbacks a submit reaches.
        builder.AddAttribute(17, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
        builder.AddAttribute(18, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
        builder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<DataAnnotationsValidator>(20);
            form.CloseComponent();

            form.OpenElement(22, "div");
            form.AddAttribute(23, "class", "row");

            // First name
            form.OpenElement(24, "div");
            form.AddAttribute(25, "class", "col-12 col-sm-6");
            form.OpenComponent<TextInput>(26);
            form.AddAttribute(27, "id", "firstName");
            form.AddAttribute(28, "Name", "firstName");
            form.AddAttribute(29, "class", "input--border");
            form.AddAttribute(30, "DisplayName", (string)_localizer["First Name"]);
            form.AddAttribute(31, "Required", true);
            form.AddAttribute(32, "ValidateFor", (Expression<Func<string>>)(() => _paymentInfo.CardHolderFirstName));
            form.AddAttribute(33, "Value", _paymentInfo.CardHolderFirstName);
            form.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _paymentInfo.CardHolderFirstName = value));
            form.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => _paymentInfo.CardHolderFirstName));
            // Kept so OnAfterRenderAsync can move focus to the first-name input once it exists.
            form.AddComponentReferenceCapture(36, component => _firstNameInput = (TextInput)component);
            form.CloseComponent();
            form.CloseElement();

            // Last name
            form.OpenElement(38, "div");
            form.AddAttribute(39, "class", "col-12 col-sm-6");
            form.OpenComponent<TextInput>(40);
            form.AddAttribute(41, "id", "lastName");
            form.AddAttribute(42, "Name", "lastName");
            form.AddAttribute(43, "class", "input--border");
            form.AddAttribute(44, "DisplayName", (string)_localizer["Last Name"]);
            form.AddAttribute(45, "Required", true);
            form.AddAttribute(46, "ValidateFor", (Expression<Func<string>>)(() => _paymentInfo.CardHolderLastName));
            form.AddAttribute(47, "Value", _paymentInfo.CardHolderLastName);
            form.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _paymentInfo.CardHolderLastName = value));
            form.AddAttribute(49, "ValueExpression", (Expression<Func<string>>)(() => _paymentInfo.CardHolderLastName));
            form.CloseComponent();
            form.CloseElement();

            // Card number
            form.OpenElement(51, "div");
            form.AddAttribute(52, "class", "col-8");
            form.OpenComponent<TextInput>(53);
            form.AddAttribute(54, "class", "input--border");
            form.AddAttribute(55, "DisplayName", (string)_localizer["Card Number"]);
            form.AddAttribute(56, "Value", _paymentInfo.CardNumber);
            form.AddAttribute(57, "ValueExpression", (Expression<Func<string>>)(() => _paymentInfo.CardNumber));
            // Routed through CardNumberChanged rather than a plain assignment so the card type and
            // its label are recomputed on every change.
            form.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<string>(this, CardNumberChanged));
            form.AddAttribute(59, "Required", true);
            form.AddAttribute(60, "ValidateFor", (Expression<Func<string>>)(() => _paymentInfo.CardNumber));
            form.CloseComponent();
            form.CloseElement();

            // Card type
            form.OpenElement(62, "div");
            form.AddAttribute(63, "class", "col-4");
            form.OpenComponent<TextInput>(64);
            form.AddAttribute(65, "class", "input--border");
            // Bound to _cardTypeDescription instead of the model and given no ValueChanged, so
            // only CardNumberChanged alters what it shows; tabindex -1 drops it from keyboard tab
            // order.
            form.AddAttribute(66, "Readonly", true);
            form.AddAttribute(67, "DisplayName", (string)_localizer["Card Type"]);
            form.AddAttribute(68, "Value", _cardTypeDescription);
            form.AddAttribute(69, "tabindex", "-1");
            form.AddAttribute(70, "ValueExpression", (Expression<Func<string>>)(() => _cardTypeDescription));
            form.AddAttribute(71, "ValidateFor", (Expression<Func<string>>)(() => _cardTypeDescription));
            form.CloseComponent();
            form.CloseElement();

            // Expiry month
            form.OpenElement(73, "div");
            form.AddAttribute(74, "class", "col-4 mt-auto");
            form.OpenComponent<SelectInput<string>>(75);
            form.AddAttribute(76, "class", "input--border");
            form.AddAttribute(77, "DisplayName", (string)_localizer["Expiry Month"]);
            form.AddAttribute(78, "Name", "expiryMonth");
            form.AddAttribute(79, "Required", true);
            form.AddAttribute(80, "HideValidationMessage", true);
            form.AddAttribute(81, "ValidateFor", (Expression<Func<string>>)(() => _paymentInfo.CardExpiryDateMonth));
            form.AddAttribute(82, "Value", _paymentInfo.CardExpiryDateMonth);
            form.AddAttribute(83, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _paymentInfo.CardExpiryDateMonth = value));
            form.AddAttribute(84, "ValueExpression", (Expression<Func<string>>)(() => _paymentInfo.CardExpiryDateMonth));
            form.AddAttribute(85, "ChildContent", (RenderFragment)(options =>
            {
                if (_availableCardTypes != null)
                {
                    // A hidden, disabled, selected empty option makes the select start blank and
                    // stops the user from picking blank again once a month is chosen.
                    options.AddMarkupContent(86, "<option hidden disabled selected></option>");
                    foreach (var expiryMonth in _expiryMonths)
                    {
                        options.OpenComponent<SelectInputOption<string>>(87);
                        // Values are unpadded ("1" to "12") while the text is zero-padded;
                        // ValidationRequested parses the value with Convert.ToInt16.
                        options.AddAttribute(88, "Value", expiryMonth.Value);
                        options.AddAttribute(89, "ChildContent", (RenderFragment)(option => option.AddContent(90, expiryMonth.Text)));
                        options.CloseComponent();
                    }
                }
            }));
            form.CloseComponent();
            form.CloseElement();

            // Expiry year
            form.OpenElement(92, "div");
            form.AddAttribute(93, "class", "col-4 mt-auto");
            form.OpenComponent<SelectInput<string>>(94);
            form.AddAttribute(95, "class", "input--border");
            form.AddAttribute(96, "DisplayName", (string)_localizer["Expiry Year"]);
            form.AddAttribute(97, "Name", "expiryYear");
            form.AddAttribute(98, "Required", true);
            form.AddAttribute(99, "HideValidationMessage", true);
            form.AddAttribute(100, "ValidateFor", (Expression<Func<string>>)(() => _paymentInfo.CardExpiryDateYear));
            form.AddAttribute(101, "Value", _paymentInfo.CardExpiryDateYear);
            form.AddAttribute(102, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _paymentInfo.CardExpiryDateYear = value));
            form.AddAttribute(103, "ValueExpression", (Expression<Func<string>>)(() => _paymentInfo.CardExpiryDateYear));
            form.AddAttribute(104, "ChildContent", (RenderFragment)(options =>
            {
                if (_expiryYears != null)
                {
                    options.AddMarkupContent(105, "<option hidden disabled selected></option>");
                    foreach (var expiryYear in _expiryYears)
                    {
                        options.OpenComponent<SelectInputOption<string>>(106);
                        options.AddAttribute(107, "Value", expiryYear.Value);
                        options.AddAttribute(108, "ChildContent", (RenderFragment)(option => option.AddContent(109, expiryYear.Text)));
                        options.CloseComponent();
                    }
                }
            }));
            form.CloseComponent();
            form.CloseElement();

            // Security code
            form.OpenElement(111, "div");
            form.AddAttribute(112, "class", "col-4 mt-auto");
            form.OpenComponent<TextInput>(113);
            form.AddAttribute(114, "class", "input--border");
            // Four characters allows both three- and four-digit security codes.
            form.AddAttribute(115, "MaxLength", (int?)4);
            form.AddAttribute(116, "DisplayName", (string)_localizer["Security Code"]);
            form.AddAttribute(117, "Required", true);
            form.AddAttribute(118, "HideValidationMessage", true);
            form.AddAttribute(119, "ValidateFor", (Expression<Func<string>>)(() => _paymentInfo.CardSecurityCode));
            form.AddAttribute(120, "Value", _paymentInfo.CardSecurityCode);
            form.AddAttribute(121, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _paymentInfo.CardSecurityCode = value));
            form.AddAttribute(122, "ValueExpression", (Expression<Func<string>>)(() => _paymentInfo.CardSecurityCode));
            form.CloseComponent();
            form.CloseElement();

            // Validation messages for the inputs that hide their own
            form.OpenElement(124, "div");
            form.AddAttribute(125, "class", "col-12");
            form.OpenElement(126, "div");
            form.AddAttribute(127, "class", "input__validation-message");
            form.OpenComponent<ValidationMessage<string>>(128);
            form.AddAttribute(129, "For", (Expression<Func<string>>)(() => _paymentInfo.CardExpiryDateMonth));
            form.CloseComponent();
            form.CloseElement();
            form.OpenElement(131, "div");
            form.AddAttribute(132, "class", "input__validation-message");
            form.OpenComponent<ValidationMessage<string>>(133);
            // Besides required-field errors, this line also shows the "Expiry date must be in the
            // future." message, because ValidationRequested attaches that message to the year
            // field.
            form.AddAttribute(134, "For", (Expression<Func<string>>)(() => _paymentInfo.CardExpiryDateYear));
            form.CloseComponent();
            form.CloseElement();
            form.OpenElement(136, "div");
            form.AddAttribute(137, "class", "input__validation-message");
            form.OpenComponent<ValidationMessage<string>>(138);
            form.AddAttribute(139, "For", (Expression<Func<string>>)(() => _paymentInfo.CardSecurityCode));
            form.CloseComponent();
            form.CloseElement();
            form.CloseElement();

            form.CloseElement();

            // Actions
            form.OpenElement(141, "div");
            form.AddAttribute(142, "class", "mt-2");
            form.OpenComponent<ModalActions>(143);
            form.AddAttribute(144, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(145);
                actions.AddAttribute(146, "Type", ButtonType.Submit);
                // Evaluated on each render, so the button's state follows the current validation
                // messages.
                actions.AddAttribute(147, "Disabled", SubmitDisabled());
                actions.AddAttribute(148, "ChildContent", (RenderFragment)(label => label.AddContent(149, (string)_localizer["Next"])));
                actions.CloseComponent();
                // Adds whitespace text between the two buttons.
                actions.AddMarkupContent(150, "\r\n            ");
                actions.OpenComponent<Button>(151);
                // A plain button type keeps Cancel from submitting and validating the form.
                actions.AddAttribute(152, "Type", ButtonType.Button);
                actions.AddAttribute(153, "Variant", Variant.Secondary);
                actions.AddAttribute(154, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.AddAttribute(155, "ChildContent", (RenderFragment)(label => label.AddContent(156, (string)_localizer["Cancel"])));
                actions.CloseComponent();
            }));
            form.CloseComponent();
            form.CloseElement();
        }));
        // The EditForm's EditContext is only reachable through this reference, which is why the
        // validation wiring waits until after the first render.
        builder.AddComponentReferenceCapture(157, component => _editForm = (EditForm)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// Blazor renders once while this await is pending, so the first render has empty expiry lists
    /// and no encryption details; it renders again when the method finishes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _encryptionDetails = await _checkoutPaymentApi.GetTriCardDogEncryptionDetails();
        PopulateExpiryOptions();
    }

    /// <summary>
    /// Load JS library of internal functions
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs once; subscribing again on later renders would run the expiry rule several times
        // per event.
        if (firstRender)
        {
            // The expiry rule joins the form's validation: on submit, and again as a field
            // changes, so that a corrected date clears its message.
            var expiryMessages = new ValidationMessageStore(_editForm.EditContext);
            _editForm.EditContext.OnValidationRequested += (_, _) => ValidationRequested(new BootstrapValidationArgs(expiryMessages));
            _editForm.EditContext.OnFieldChanged += (_, _) => ValidationRequested(new BootstrapValidationArgs(expiryMessages));
            // The later Encrypt and scrollToField calls need this module to have finished loading.
            jsModule = await JS.InvokeAsync<IJSObjectReference>("import", "./Pages/CreditCardDetails/CreditCardDetailsModal.razor.js");
            if (_firstNameInput != null)
            {
                await _firstNameInput.Focus();
            }
        }
    }

    private bool SubmitDisabled()
    {

        // Before the form reference is captured, nothing can be checked, so the button stays
        // enabled.
        if (_editForm?.EditContext == null)
        {
            return false;
        }

        // If they haven't submitted the form yet, don't disable the form.
        if (!_afterBadValidation)
        {
            return false;
        }
        // If the form fails validation, disable the submit button.
        return _editForm.EditContext.GetValidationMessages().Count() > 0;
    }

    private async Task HandleValidSubmit()
    {
        // Example: "4111 1111 1111 1111" becomes "4111111111111111", giving the mask
        // "411111........11", which keeps the first six and last two digits.
        var cardNumberWithFixedLength = RemoveWhitespace(_paymentInfo.CardNumber);
        // The HostTid string goes first and the whitespace-free card digits follow it, and that
        // whole string is what gets encrypted.
        var dataToEncrypt = _encryptionDetails.HostTid + cardNumberWithFixedLength;
        _paymentInfo.MaskedCreditCardNumber = cardNumberWithFixedLength.Substring(0, 6) + "........" + cardNumberWithFixedLength[^2..];
        // Waits for the JavaScript encryption before touching CardNumber, so the full number is
        // still available as input here.
        _paymentInfo.EncryptedCardNumber = await Encrypt(_encryptionDetails.Key, dataToEncrypt);
        // Overwrites the typed number, so the model handed back to the opener carries only the
        // masked form in CardNumber and the encrypted form in EncryptedCardNumber.
        _paymentInfo.CardNumber = _paymentInfo.MaskedCreditCardNumber;
        ModalInstance.Close(_paymentInfo);
    }

    private async void HandleInvalidSubmit()
    {
        // From this point SubmitDisabled starts reporting outstanding validation messages.
        _afterBadValidation = true;
        _bannerService.Open(_localizer["Please complete all required fields."], BannerVariant.Danger);
        // Scrolls to the element whose id is set on the title div, so the banner and the top of
        // the form come into view.
        await jsModule.InvokeVoidAsync("scrollToField", "paymentCardTitle");
    }

    private void Cancel()
    {
        ModalInstance.Cancel();
    }

    private void ValidationRequested(BootstrapValidationArgs args)
    {
        // Clearing first lets a corrected date remove its earlier message; otherwise it would stay
        // until the next clear.
        args.ValidationMessageStore.Clear();
        // The rule only runs when neither field equals the empty string, so a date that is half
        // chosen is not judged.
        if (_paymentInfo.CardExpiryDateYear != string.Empty && _paymentInfo.CardExpiryDateMonth != string.Empty)
        {
            // The day is fixed at 1 on both sides, so only month and year take part in the
            // comparison.
            var dateOfUsersCard = new DateTime(Convert.ToInt16(_paymentInfo.CardExpiryDateYear), Convert.ToInt16(_paymentInfo.CardExpiryDateMonth), 1);
            var today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            // A card set to the current month and year compares equal and passes; one set to the
            // month before is earlier and fails.
            if (dateOfUsersCard < today)
            {
                // Attached to the year field only, so the message appears in the year's validation
                // line under the inputs.
                args.ValidationMessageStore.Add(() => _paymentInfo.CardExpiryDateYear, _localizer["Expiry date must be in the future."]);
            }
        }
    }

    /// <summary>
    /// Updates the card number, type and description
    /// </summary>
    private void CardNumberChanged(string cardNumber)
    {
        // The type must be updated before CardTypeDescription reads it, so these three steps keep
        // this order.
        _paymentInfo.CardNumber = cardNumber;
        UpdateCardType(cardNumber);
        _cardTypeDescription = CardTypeDescription();
    }

    private string CardTypeDescription()
    {
        // Maps the two-letter code to a localized label; an empty code gives an empty label and
        // any other unlisted code gives "Unknown Card Type".
        return _paymentInfo.CardType switch
        {
            "VA" => _localizer["Visa"],
            "MC" => _localizer["Mastercard"],
            "DS" => _localizer["Discover"],
            "AX" => _localizer["American Express"],
            "DI" => _localizer["Diners Club"],
            "JC" => _localizer["JCB"],
            "UP" => _localizer["UnionPay"],
            _ when _paymentInfo.CardType == "" => "",
            _ => _localizer["Unknown Card Type"]
        };
    }

    private void UpdateCardType(string cardNumber)
    {
        // Stripping whitespace lets grouped input such as "5500 0000 0000 0004" match the
        // digit-only patterns below.
        cardNumber = RemoveWhitespace(cardNumber);

        if (string.IsNullOrEmpty(cardNumber))
        {
            _paymentInfo.CardType = "";
            return;
        }

        // Checks run in order and the first match wins. This one needs a 4 and at least six more
        // digits, so "4111111" already reads as VA while the user is still typing.
        if (Regex.IsMatch(cardNumber, @"^4[0-9]{6,}$"))
        {
            //visa
            _paymentInfo.CardType = "VA";
            return;
        }
        // Requires exactly sixteen digits starting 51 to 55, so a partly typed Mastercard number
        // stays "" and its label blank until the sixteenth digit.
        if (Regex.IsMatch(cardNumber, @"^5[1-5][0-9]{14}$"))
        {
            //mastercard
            _paymentInfo.CardType = "MC";
            return;
        }
        // Prefix 6011 or 65 plus two digits, then at least three more: seven digits minimum.
        if (Regex.IsMatch(cardNumber, @"^6(?:011|5[0-9]{2})[0-9]{3,}$"))
        {
            //discover
            _paymentInfo.CardType = "DS";
            return;
        }
        // Prefix 34 or 37 followed by at least five digits.
        if (Regex.IsMatch(cardNumber, @"^3[47][0-9]{5,}$"))
        {
            //american express
            _paymentInfo.CardType = "AX";
            return;
        }
        // Prefix 300 to 305, or 36 or 38 plus a digit, followed by at least four more digits.
        if (Regex.IsMatch(cardNumber, @"^3(?:0[0-5]|[68][0-9])[0-9]{4,}$"))
        {
            //diners club
            _paymentInfo.CardType = "DI";
            return;
        }
        // 2131 or 1800 need three more digits (seven in all); 35 plus three digits needs three
        // more (eight in all).
        if (Regex.IsMatch(cardNumber, @"^(?:2131|1800|35[0-9]{3})[0-9]{3,}$"))
        {
            //JCB
            _paymentInfo.CardType = "JC";
            return;
        }
        // Sixteen or more digits beginning with 62.
        if (Regex.IsMatch(cardNumber, @"^62[0-9]{14}[0-9]*$"))
        {
            //China UnionPay
            _paymentInfo.CardType = "UP";
            return;
        }
        // Sixteen or more digits beginning with 81, mapped to the same code as the 62 prefix.
        if (Regex.IsMatch(cardNumber, @"^81[0-9]{14}[0-9]*$"))
        {
            //China UnionPay
            _paymentInfo.CardType = "UP";
            return;
        }
        // No pattern matched, so the type and its label are left empty.
        _paymentInfo.CardType = "";
    }
    private static string RemoveWhitespace(string input)
    {
        return _whitespace.Replace(input, string.Empty);
    }
    private void PopulateExpiryOptions()
    {
        // Twelve entries with text "01" to "12" and values "1" to "12".
        for (var i = 1; i <= 12; i++)
        {
            var monthAsStr = i.ToString("00");
            _expiryMonths.Add(new SelectOption() { Text = monthAsStr, Value = i.ToString() });
        }

        // Fifteen years starting with the current year from the local clock; text and value are
        // the same four-digit string.
        for (var i = 0; i < 15; i++)
        {
            var yearAsStr = Convert.ToString(DateTime.Now.Year + i);
            _expiryYears.Add(new SelectOption() { Text = yearAsStr, Value = yearAsStr });
        }
    }

    /// <summary>
    /// Releases the imported module only if the first-render import got far enough to assign it.
    /// </summary>
    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        if (jsModule is not null)
        {
            await jsModule.DisposeAsync();
        }
    }

    private async Task<string> Encrypt(string key, string original)
    {
        // Arguments go to encrypt_data as data first and key second, the reverse of this method's
        // own parameter order.
        return await jsModule.InvokeAsync<string>("encrypt_data", original, key);
    }

    /// <summary>
    /// Helper class to hold select options
    /// </summary>
    private class SelectOption
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }
}
