/*
 * Renders up to three consent controls for checkout inside an EditForm: a marketing opt-in toggle,
 * a terms checkbox and a disclosure checkbox, each shown only when its parameters turn it on.
 * Answers are stored in one private TermsModel that is bound to an EditContext. Each change is
 * passed to the parent through an EventCallback<bool>, with null sent as false. OnInitializedAsync
 * must run first, because it loads payment plan settings from bootstrap state and builds the
 * EditContext. OnParametersSetAsync then copies mandatory flags and a localized message into the
 * model, and the parent can call Validate to run data annotation validation.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class TermsAndConditions : ComponentBase
    {
        [Parameter] public EventCallback<bool> TermsAgreementChanged { get; set; }
        [Parameter] public EventCallback<bool> MarketingSignUpChanged { get; set; }
        [Parameter] public EventCallback<bool> DisclosureStatementChanged { get; set; }

        [Parameter] public bool Anonymous { get; set; }
        [Parameter] public bool EnableTermsAndConditions { get; set; }
        [Parameter] public bool EnableNewsLetterSubscription { get; set; }
        [Parameter] public bool DisplayDisclosureStatement { get; set; }
        [Parameter] public bool Disabled { get; set; }

        /// <summary>
        /// OnInitializedAsync sets DisclosureStatement to false, so before any answer this is true
        /// whenever the statement is displayed.
        /// </summary>
        public bool DisclosureRequired => DisplayDisclosureStatement && !_model.DisclosureStatement!.Value;
        /// <summary>
        /// Agree is never set before the shopper clicks, so with terms enabled this reads as true
        /// until TermsChanged has stored a value of true.
        /// </summary>
        public bool TermsRequired => EnableTermsAndConditions && _model.Agree != true;

        /// <summary>
        /// Stays null until OnInitializedAsync runs, which is why Validate guards it with a null
        /// check.
        /// </summary>
        private EditContext _editContext;
        /// <summary>
        /// One instance lives for the whole life of the component, so the EditContext and every
        /// bound expression keep pointing at the same object.
        /// </summary>
        private readonly TermsModel _model = new();
        private string _disclosureStatementLink { get; set; }

        [Inject] private IStringLocalizer<TermsAndConditions> _localizer { get; set; }
        [Inject] private IBootstrapState _bootstrapState { get; set; }

        /// <summary>
        /// Read once from bootstrap state at initialization and used by both rendering and
        /// OnParametersSetAsync for the plan description.
        /// </summary>
        private PaymentPlanSettings _paymentPlanSettings { get; set; }

        /// <summary>
        /// The sequence numbers 0 to 38 are fixed literals, and Blazor's diffing matches on them,
        /// so each source position must keep a constant, unique number when this is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => content =>
            {
                content.OpenComponent<DataAnnotationsValidator>(3);
                content.CloseComponent();

                // The newsletter toggle is offered only to signed-in shoppers, which matches
                // IsMarketingResponseRequired returning false for anonymous ones.
                if (!Anonymous && EnableNewsLetterSubscription)
                {
                    content.OpenElement(4, "div");
                    // MarkupString makes the settings text render as raw HTML instead of escaped
                    // text.
                    content.AddContent(5, (MarkupString)GetMarketingSignupText());
                    content.AddMarkupContent(6, "\r\n            ");
                    content.OpenElement(7, "div");
                    content.AddAttribute(8, "class", "d-flex flex-row gap-3");
                    content.OpenComponent<ToggleCheckbox>(9);
                    content.AddAttribute(10, "Value", _model.MarketingSignup);
                    content.AddAttribute(11, "Required", _model.MarketingMandatory);
                    // ValidateFor and ValueExpression both point at MarketingSignup, so validation
                    // messages attach to the same field the toggle edits.
                    content.AddAttribute(12, "ValidateFor", (Expression<Func<bool?>>)(() => _model.MarketingSignup));
                    content.AddAttribute(13, "ValueExpression", (Expression<Func<bool?>>)(() => _model.MarketingSignup));
                    content.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<bool?>(this, MarketingChanged));
                    content.AddAttribute(15, "Disabled", Disabled);
                    content.AddAttribute(16, "LabelClass", "text-transform-none");
                    content.AddAttribute(17, "TrueContent", (RenderFragment)(yes => yes.AddContent(18, _localizer["Yes"].Value)));
                    content.AddAttribute(19, "FalseContent", (RenderFragment)(no => no.AddContent(20, _localizer["No"].Value)));
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();
                }

                if (EnableTermsAndConditions)
                {
                    content.OpenComponent<Checkbox>(21);
                    content.AddAttribute(22, "Value", _model.Agree);
                    // Required is always true here because this checkbox is only rendered when
                    // terms are enabled.
                    content.AddAttribute(23, "Required", true);
                    content.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<bool?>(this, TermsChanged));
                    content.AddAttribute(25, "ValueExpression", (Expression<Func<bool?>>)(() => _model.Agree));
                    content.AddAttribute(26, "ValidateFor", (Expression<Func<bool?>>)(() => _model.Agree));
                    content.AddAttribute(27, "LabelClass", "text-transform-none");
                    content.AddAttribute(28, "ChildContent", (RenderFragment)(terms => terms.AddContent(29, (MarkupString)GetTermsText())));
                    content.CloseComponent();
                }

                if (DisplayDisclosureStatement)
                {
                    content.OpenComponent<Checkbox>(30);
                    content.AddAttribute(31, "Value", _model.DisclosureStatement);
                    content.AddAttribute(32, "Required", true);
                    content.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<bool?>(this, DisclosureChanged));
                    content.AddAttribute(34, "ValueExpression", (Expression<Func<bool?>>)(() => _model.DisclosureStatement));
                    content.AddAttribute(35, "ValidateFor", (Expression<Func<bool?>>)(() => _model.DisclosureStatement));
                    content.AddAttribute(36, "LabelClass", "text-transform-none");
                    // The localized format fills {0} with the disclaimer link and {1} with the
                    // plan description, and MarkupString lets the anchor render as a real link.
                    content.AddAttribute(37, "ChildContent", (RenderFragment)(disclosure => disclosure.AddContent(38,
                        (MarkupString)_localizer["I have read and accepted the  <a href=\"{0}\" target=\"_blank\">{1}</a>", _disclosureStatementLink, _paymentPlanSettings.PaymentPlanDescription].Value)));
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            _paymentPlanSettings = _bootstrapState.Bootstrap.GetItem().PaymentPlanSettings;
            // Starting at false rather than null gives DisclosureRequired a value to read before
            // the shopper answers.
            _model.DisclosureStatement = false;
            // Built once over the same model, so field validation state carries across re-renders.
            _editContext = new EditContext(_model);
            _disclosureStatementLink = GetDisclosureStatementLink();
            await base.OnInitializedAsync();
        }

        protected override Task OnParametersSetAsync()
        {
            // Runs after initialization and again on every parent re-render, so these flags follow
            // the latest parameter values.
            _model.TermsandConditionsMandatory = EnableTermsAndConditions;
            _model.MarketingMandatory = IsMarketingResponseRequired();
            _model.DisclosureStatementMandatory = DisplayDisclosureStatement;
            // The indexer returns a LocalizedString, which is converted to a string when assigned.
            _model.DisclosureValidationMessage = _localizer["Please confirm you have read the {0}.", _paymentPlanSettings.PaymentPlanDescription];
            return base.OnParametersSetAsync();
        }

        /// <summary>
        /// Returns false if called before initialization has built the EditContext.
        /// </summary>
        public bool Validate() => _editContext?.Validate() ?? false;

        /// <summary>
        /// The model is updated and TermsAgreementChanged is raised with the new answer.
        /// </summary>
        private async Task TermsChanged(bool? agree)
        {
            _model.Agree = agree;
            // A null answer is reported to the parent as false.
            await TermsAgreementChanged.InvokeAsync(agree.GetValueOrDefault());
        }

        private async Task MarketingChanged(bool? agree)
        {
            _model.MarketingSignup = agree;
            await MarketingSignUpChanged.InvokeAsync(agree.GetValueOrDefault());
        }

        /// <summary>
        /// The model is updated and DisclosureStatementChanged is raised with the new answer.
        /// </summary>
        private async Task DisclosureChanged(bool? agree)
        {
            _model.DisclosureStatement = agree;
            await DisclosureStatementChanged.InvokeAsync(agree.GetValueOrDefault());
        }

        private string GetTermsText()
        {
            // Falls back to an empty string when settings or the terms text are null, so the
            // checkbox label renders empty.
            return _bootstrapState.Bootstrap.GetItem().Settings?.TermsAndConditions ?? string.Empty;
        }

        private string GetMarketingSignupText()
        {
            return _bootstrapState.Bootstrap.GetItem()?.Settings?.MarketingSignUp ?? string.Empty;
        }

        private string GetDisclosureStatementLink()
        {
            return _bootstrapState.Bootstrap.GetItem()?.PaymentPlanSettings.PaymentPlanDisclaimerLink ?? string.Empty;
        }

        private bool IsMarketingResponseRequired()
        {
            // Anonymous shoppers are never required to answer. Otherwise a missing bootstrap item,
            // missing settings or an unset flag defaults to required, so with Anonymous false and
            // the flag null the result is true.
            return !Anonymous && (_bootstrapState.Bootstrap.GetItem()?.Settings?.MarketingSignUpResponseRequired ?? true);
        }
    }
}
