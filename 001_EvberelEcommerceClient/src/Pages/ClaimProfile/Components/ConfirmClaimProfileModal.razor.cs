/*
 * Drives a two-path modal for claiming a guest profile. By default it shows the guest's masked
 * email and a Confirm button. Confirm asks the claim-profile API whether a user already exists for
 * GuestId, then either shows an error or fetches a token hint and navigates to the B2C
 * claim-profile policy. "Use another email" flips _useAlternativeEmail, so the same render tree
 * switches to a verification view. There, Send requests a code and Verify checks the entered code;
 * on success it navigates to the new-email policy with UseNewEmail set. The private flags are the
 * only view state: BuildRenderTree reads them on each render and the click handlers change them.
 */
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.ClaimProfile.Components;

/// <summary>
/// Rendered in C# through BuildRenderTree rather than markup. The integer passed to each builder
/// call is a sequence number that Blazor's diff uses to match frames between renders, so each call
/// site keeps its own fixed number; reusing or shuffling them can make updates match the wrong
/// frames.
/// </summary>
public class ConfirmClaimProfileModal : ComponentBase
{
    private ApplicationConfiguration? _applicationConfiguration;
    /// <summary>
    /// Holds the B2C policy ids. It is set in OnInitializedAsync and dereferenced with ! by
    /// ConfirmEmail and VerifyCode, so those handlers rely on initialization having run and on the
    /// bootstrap item carrying this configuration.
    /// </summary>
    private AzureADB2CConfiguration? _b2cConfig;

    [Inject]
    private IBootstrapState _bootstrapState { get; set; } = null!;

    [Inject]
    private IClaimProfileApi _claimProfileApi { get; set; } = null!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    [Inject]
    private IStringLocalizer<ConfirmClaimProfileModal> _localizer { get; set; } = null!;

    /// <summary>
    /// Cascaded from the hosting modal. The cancel path and both navigation paths end by calling
    /// Cancel on it.
    /// </summary>
    [CascadingParameter]
    public Evberel.Components.Client.ModalInstance Instance { get; set; } = null!;

    [Parameter]
    public string MaskedEmail { get; set; } = null!;
    
    [Parameter]
    public int? GuestId { get; set; }

    /// <summary>
    /// Form model shared by both views' EditForms; the two expression properties below point at its
    /// fields for ValueExpression and ValidateFor.
    /// </summary>
    private ClaimProfileData _profile = new();

    /// <summary>
    /// Chooses the view: false shows the confirm-email view, true the verify-email view. Only
    /// UseAlternativeEmail sets it and only CancelAction clears it.
    /// </summary>
    private bool _useAlternativeEmail { get; set; }

    private void UseAlternativeEmail()
    {
        _useAlternativeEmail = true;
    }

    /// <summary>
    /// Set by SendVerificationCode. Once true, the verify view shows the "code sent" text, the code
    /// input and the Verify button instead of the Send button.
    /// </summary>
    private bool _verificationCodeSend { get; set; }

    private bool _verifying { get; set; }

    private bool _showVerifyError { get; set; }

    private bool _showConfirmError { get; set; }

    private bool _confirming { get; set; }

    private Expression<Func<string>> MaskedEmailExpression => () => _profile.MaskedEmail;

    private Expression<Func<string>> VerificationCodeExpression => () => _profile.VerificationCode;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container");
        if (_useAlternativeEmail)
        {
            RenderVerifyEmail(builder);
        }
        else
        {
            RenderConfirmEmail(builder);
        }
        builder.CloseElement();
    }

    private void RenderVerifyEmail(RenderTreeBuilder builder)
    {
        builder.OpenElement(2, "div");
        builder.OpenComponent<Text>(3);
        builder.AddAttribute(4, "Typography", Typography.H6);
        // Localized returns a fragment that looks up the key when it renders, not when this line
        // runs, so the text is resolved on each render.
        builder.AddAttribute(5, "ChildContent", Localized("Verify Email"));
        builder.CloseComponent();
        builder.CloseElement();

        if (_verificationCodeSend)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mb-4");
            builder.OpenComponent<Text>(9);
            builder.AddAttribute(10, "ChildContent", Localized("A code has been sent to the email address, please enter the code."));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "mb-4");
            builder.OpenComponent<Text>(14);
            builder.AddAttribute(15, "ChildContent", Localized("The profile you are claiming is protected, we are required to verify the existing email address before we can allow a change. We will send a code to the following email address."));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenComponent<EditForm>(17);
        builder.AddAttribute(18, "Model", _profile);
        // Casts a lambda that ignores the EditContext and returns RenderVerifyFields as the
        // fragment, so the fields render inside the form without using its context.
        builder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(_ => RenderVerifyFields));
        builder.CloseComponent();

        builder.OpenComponent<ModalActions>(45);
        builder.AddAttribute(46, "ChildContent", (RenderFragment)RenderVerifyActions);
        builder.CloseComponent();
    }

    private void RenderVerifyFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "mb-2");
        builder.OpenComponent<TextInput>(22);
        // The masked email is shown read-only. ValueChanged is still wired because the input takes
        // a two-way binding with Value and ValueExpression.
        builder.AddAttribute(23, "Disabled", true);
        builder.AddAttribute(24, "DisplayName", _localizer["Email Address"].Value);
        builder.AddAttribute(25, "ValidateFor", MaskedEmailExpression);
        builder.AddAttribute(26, "Value", _profile.MaskedEmail);
        builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _profile.MaskedEmail = value));
        builder.AddAttribute(28, "ValueExpression", MaskedEmailExpression);
        builder.CloseComponent();
        builder.CloseElement();

        // Before a code has been sent, only the email row renders; the code input and its error
        // message appear after Send.
        if (!_verificationCodeSend)
        {
            return;
        }

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "mb-2");
        builder.OpenComponent<VerificationCodeInput>(31);
        builder.AddAttribute(32, "Placeholder", _localizer["Enter the verification code"].Value);
        builder.AddAttribute(33, "DisplayName", _localizer["Verification Code"].Value);
        builder.AddAttribute(34, "ValidateFor", VerificationCodeExpression);
        builder.AddAttribute(35, "Value", _profile.VerificationCode);
        builder.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _profile.VerificationCode = value));
        builder.AddAttribute(37, "ValueExpression", VerificationCodeExpression);
        builder.CloseComponent();
        builder.CloseElement();

        if (_showVerifyError)
        {
            builder.OpenElement(38, "div");
            builder.OpenComponent<Text>(39);
            builder.AddAttribute(40, "ChildContent", Danger("Verification code is wrong, please try re-enter or send a new code."));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void RenderVerifyActions(RenderTreeBuilder builder)
    {
        if (_verificationCodeSend)
        {
            if (_showVerifyError)
            {
                // Only after a failed verify does a "Send new code" button appear beside Verify,
                // reusing SendVerificationCode.
                builder.OpenComponent<Button>(47);
                builder.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendVerificationCode));
                builder.AddAttribute(49, "ChildContent", Localized("Send new code"));
                builder.CloseComponent();
            }

            builder.OpenComponent<Button>(51);
            builder.AddAttribute(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VerifyCode));
            // Disabled while a check is in flight or while the code is empty. For example, with
            // VerificationCode == "" the button can't be pressed.
            builder.AddAttribute(53, "Disabled", _verifying || _profile.VerificationCode.Length == 0);
            builder.AddAttribute(54, "ChildContent", Localized(_verifying ? "Verifying..." : "Verify"));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Button>(57);
            builder.AddAttribute(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendVerificationCode));
            builder.AddAttribute(59, "ChildContent", Localized("Send"));
            builder.CloseComponent();
        }

        builder.OpenComponent<Button>(61);
        builder.AddAttribute(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAction));
        builder.AddAttribute(63, "Variant", Variant.Outlined);
        builder.AddAttribute(64, "ChildContent", Localized("Cancel"));
        builder.CloseComponent();
    }

    private void RenderConfirmEmail(RenderTreeBuilder builder)
    {
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "mb-4");
        builder.OpenComponent<Text>(68);
        builder.AddAttribute(69, "Typography", Typography.H6);
        builder.AddAttribute(70, "ChildContent", Localized("Confirm Email"));
        builder.CloseComponent();
        builder.OpenComponent<Text>(73);
        builder.AddAttribute(74, "Typography", Typography.Caption);
        builder.AddAttribute(75, "ChildContent", Localized("This email will be used as your login email once you complete the sign up process."));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "mb-2");
        builder.OpenComponent<EditForm>(79);
        builder.AddAttribute(80, "Model", _profile);
        builder.AddAttribute(81, "ChildContent", (RenderFragment<EditContext>)(_ => RenderConfirmFields));
        builder.CloseComponent();
        builder.CloseElement();

        // Set when the API reports that a user already exists for GuestId; only CancelAction
        // clears it.
        if (_showConfirmError)
        {
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "w-100 d-flex justify-content-center");
            builder.OpenComponent<Text>(93);
            builder.AddAttribute(94, "Typography", Typography.Caption);
            builder.AddAttribute(95, "ChildContent", Danger("Unfortunately that email address has already been used."));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenComponent<ModalActions>(99);
        builder.AddAttribute(100, "ChildContent", (RenderFragment)RenderConfirmActions);
        builder.CloseComponent();
    }

    private void RenderConfirmFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "mb-2");
        builder.OpenComponent<TextInput>(84);
        builder.AddAttribute(85, "Disabled", true);
        builder.AddAttribute(86, "DisplayName", _localizer["Login Email"].Value);
        builder.AddAttribute(87, "ValidateFor", MaskedEmailExpression);
        builder.AddAttribute(88, "Value", _profile.MaskedEmail);
        builder.AddAttribute(89, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _profile.MaskedEmail = value));
        builder.AddAttribute(90, "ValueExpression", MaskedEmailExpression);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderConfirmActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(101);
        builder.AddAttribute(102, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmEmail));
        builder.AddAttribute(103, "Disabled", _confirming);
        // Content is built inline rather than through Localized, so the label can switch between
        // "Confirming..." and "Confirm" based on _confirming.
        builder.AddAttribute(104, "ChildContent", (RenderFragment)(content =>
        {
            if (_confirming)
            {
                content.OpenElement(105, "div");
                content.AddAttribute(106, "class", "me-2");
                content.AddContent(107, _localizer["Confirming..."].Value);
                content.CloseElement();
            }
            else
            {
                content.AddContent(108, _localizer["Confirm"].Value);
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<Button>(110);
        builder.AddAttribute(111, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UseAlternativeEmail));
        builder.AddAttribute(112, "ChildContent", Localized("Use another email"));
        builder.CloseComponent();

        builder.OpenComponent<Button>(115);
        builder.AddAttribute(116, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAction));
        builder.AddAttribute(117, "Variant", Variant.Outlined);
        builder.AddAttribute(118, "ChildContent", Localized("Cancel"));
        builder.CloseComponent();
    }

    /// <summary>
    /// Used only as a child component's ChildContent, so its sequence numbers belong to that
    /// component's tree. Starting at 0 therefore doesn't clash with this component's numbers.
    /// </summary>
    private RenderFragment Localized(string key) => builder => builder.AddContent(0, _localizer[key].Value);

    /// <summary>
    /// Same as Localized, but wraps the text in a span with the text-danger class for error
    /// messages.
    /// </summary>
    private RenderFragment Danger(string key) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "text-danger");
        builder.AddContent(2, _localizer[key].Value);
        builder.CloseElement();
    };

    protected override async Task OnInitializedAsync()
    {
        _profile.MaskedEmail = MaskedEmail;

        _applicationConfiguration = _bootstrapState.Bootstrap.GetItem().ApplicationConfiguration;
        _b2cConfig = _bootstrapState.Bootstrap.GetItem().AzureADB2CConfiguration;

        await base.OnInitializedAsync();
    }

    private async Task ConfirmEmail()
    {
        if (GuestId.HasValue)
        {
            // Set before the first await so the button is disabled and shows "Confirming..."
            // during the API call, which blocks a second submit. Blazor re-renders when the async
            // handler yields.
            _confirming = true;
            if (await _claimProfileApi.UserAlreadyExist(GuestId.Value))
            {
                _showConfirmError = true;
            }
            else
            {
                // UseNewEmail false: the claim continues with the existing email under the
                // claim-profile policy.
                await NavigateToB2C(_b2cConfig!.ClaimProfilePolicyId, false);  
                Instance.Cancel();
            }

            // Reset after both outcomes so the button is usable again, for example after the
            // already-used error.
            _confirming = false;
        }
    }

    private async Task SendVerificationCode()
    {
        if (GuestId.HasValue)
        {
            // Set before awaiting the send, so the view switches to the code-entry state as soon
            // as the handler yields. The same handler serves both Send and "Send new code".
            _verificationCodeSend = true;
            await _claimProfileApi.SendVerificationCode(GuestId.Value);
        }
    }

    private async Task VerifyCode()
    {
        if (GuestId.HasValue)
        {
            _verifying = true;
            // Clears an earlier error so a retry starts without the message; it is set again only
            // if this check fails.
            _showVerifyError = false;
            if (await _claimProfileApi.VerifyCode(GuestId.Value, _profile.VerificationCode))
            {
                // UseNewEmail true requests a token hint for the alternative-email flow under the
                // new-email policy.
                await NavigateToB2C(_b2cConfig!.ClaimProfileNewEmailPolicyId, true);
            }
            else
            {
                _showVerifyError = true;
            }

            _verifying = false;
        }
    }


    private async Task NavigateToB2C(string policyId, bool useNewEmail)
    {
        // Builds the token-hint request from GuestId, whose value both callers have already
        // checked. It then hands response.Result and the policy id to NavigateToClaimProfileLogin.
        var response = await _claimProfileApi.GetTokenHint(new()
        {
            GuestId =  GuestId!.Value, 
            UseNewEmail = useNewEmail
        });

        _navigationManager.NavigateToClaimProfileLogin(response.Result, policyId );        
        Instance.Cancel();    
    }

    private void CancelAction()
    {
        // Returns every flag and field to its initial value, with one exception: MaskedEmail is
        // cleared to "" rather than restored from the parameter.
        _useAlternativeEmail = false;
        _verificationCodeSend = false;
        _verifying = false;
        _showConfirmError = false;
        _showVerifyError = false;
        _confirming = false;

        _profile.VerificationCode = "";
        _profile.MaskedEmail = "";
        Instance.Cancel();
    }
    

    /// <summary>
    /// Both fields default to empty strings, so checks such as the Verify button's
    /// VerificationCode.Length never see null.
    /// </summary>
    public class ClaimProfileData
    {
        public string MaskedEmail { get; set; } = "";

        public string VerificationCode { get; set; } = "";
    }
}
