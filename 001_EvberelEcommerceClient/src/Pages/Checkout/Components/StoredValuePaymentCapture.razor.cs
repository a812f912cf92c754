/*
 * Renders a card with a currency input and a submit button for paying some or all of the
 * outstanding amount with the person's stored value. The amount starts at the lesser of
 * `StoredValueBalance` and `OutstandingBalance` and is bound two-way to `_storedValueModel`.
 * `ValidateStoredValuePaymentAmount` is registered as the form's `HandleValidationRequested`
 * handler; it records at most one message for the amount field and also shows that message in an
 * error banner. On submit, `PayWithStoredValue` validates, marks the component as submitting so
 * the button disables, and hands the amount to the parent through `Pay`.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class StoredValuePaymentCapture : ComponentBase
    {
        /// <summary>
        /// Created once per component instance, so the entered amount survives re-renders. The
        /// input reads from this object and writes back to it.
        /// </summary>
        private StoredValueModel _storedValueModel = new StoredValueModel();

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Evberel.Components.Client.TextCard>(0);
            __builder.AddAttribute(1, "Class", "card__content--border-radius");
            __builder.AddAttribute(2, "CardContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(3, "div");
                __builder2.AddAttribute(4, "class", "d-flex flex-column justify-content-center");
                __builder2.AddAttribute(5, "b-qtwuep8pi5");
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Services.BootstrapEditForm>(6);
                __builder2.AddAttribute(7, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(_storedValueModel));
                // Submission goes to `PayWithStoredValue` with the form's `EditContext`, and the
                // custom amount checks go to `ValidateStoredValuePaymentAmount`.
                __builder2.AddAttribute(8, "OnSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.EditContext>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, PayWithStoredValue)));
                __builder2.AddAttribute(9, "HandleValidationRequested", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Evberel.Ecommerce.Client.Services.BootstrapEditForm.BootstrapValidationArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Evberel.Ecommerce.Client.Services.BootstrapEditForm.BootstrapValidationArgs>(this, ValidateStoredValuePaymentAmount)));
                __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(11, "div");
                    __builder3.AddAttribute(12, "class", "d-flex stored-value-input__container align-items-baseline");
                    __builder3.AddAttribute(13, "b-qtwuep8pi5");
                    __builder3.OpenComponent<Evberel.Components.Client.Text>(14);
                    __builder3.AddAttribute(15, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.StrongText));
                    __builder3.AddAttribute(16, "Class", "col-sm-8 col-12 text-center");
                    __builder3.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // The label and the button text both insert `StoredValueName` into
                        // localized templates.
                        __builder4.AddContent(18, _localizer["{0} amount to use", StoredValueName]);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(19, "\r\n                    ");
                    __builder3.OpenElement(20, "div");
                    __builder3.AddAttribute(21, "class", "col-sm-4 col-12 ps-2");
                    __builder3.AddAttribute(22, "b-qtwuep8pi5");
                    __builder3.OpenComponent<Evberel.Components.Client.CurrencyInput<decimal>>(23);
                    __builder3.AddAttribute(24, "Class", "stored-value-input");
                    // `ValidateFor` and `ValueExpression` name the same field that the validation
                    // handler keys its message to, which ties that message to this input.
                    __builder3.AddAttribute(25, "ValidateFor", (System.Linq.Expressions.Expression<Func<decimal>>)(() => _storedValueModel.StoredValueAmount));
                    __builder3.AddAttribute(26, "Value", _storedValueModel.StoredValueAmount);
                    // Writes each change back into the model, so validation and submission see the
                    // latest amount typed.
                    __builder3.AddAttribute(27, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _storedValueModel.StoredValueAmount = __value, _storedValueModel.StoredValueAmount)));
                    __builder3.AddAttribute(28, "ValueExpression", (System.Linq.Expressions.Expression<Func<decimal>>)(() => _storedValueModel.StoredValueAmount));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(29, "\r\n                ");
                    __builder3.OpenElement(30, "div");
                    __builder3.AddAttribute(31, "b-qtwuep8pi5");
                    __builder3.OpenComponent<Evberel.Components.Client.Button>(32);
                    // Disabled once a payment is being submitted, so a second click cannot pay
                    // again.
                    __builder3.AddAttribute(33, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_submitting));
                    __builder3.AddAttribute(34, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.ButtonType>(ButtonType.Submit));
                    __builder3.AddAttribute(35, "CssClass", "w-100");
                    __builder3.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(37, _localizer["PAY WITH {0}", StoredValueName]);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Shows each validation failure as an error banner in addition to the field message.
        /// </summary>
        [Inject]
        private IEvberelBannerService _bannerService { get; set; }

        [Inject]
        private BootstrapService _bootstrapService { get; set; }

        [Inject]
        private IEvberelState _evberelState { get; set; }

        /// <summary>
        /// Formats amounts as currency for the validation messages.
        /// </summary>
        [Inject]
        private ICultureProvider _cultureProvider { get; set; }

        [Inject]
        private IStringLocalizer<StoredValuePaymentCapture> _localizer { get; set; }

        /// <summary>
        /// Set just before `Pay` is invoked; while it is true, further submits return early.
        /// </summary>
        private bool _submitting;
        private StoredValueSettings _storedValueSettings;

        /// <summary>
        /// Rounding constant for money
        /// </summary>
        const int _roundingConstant = 2;

        /// <summary>
        /// The amount of store credit the Person has available
        /// </summary>
        [Parameter]
        public decimal StoredValueBalance { get; set; }

        /// <summary>
        /// Store credit label
        /// </summary>
        [Parameter]
        public string StoredValueName { get; set; }

        /// <summary>
        /// The remaining amount needed to finalize this sale
        /// </summary>
        [Parameter]
        public decimal OutstandingBalance { get; set; }

        /// <summary>
        /// Receives the validated amount to apply against the outstanding balance.
        /// </summary>
        [Parameter]
        public EventCallback<decimal> Pay { get; set; }

        [Parameter]
        public EventCallback<decimal> StoredValueHasChanged { get; set; }

        /// <summary>
        /// Gets the maximum amount that can be paid by stored value. The lesser of available balance and the Basket
        /// totals.
        /// </summary>
        private decimal _maxStoredValuePayment
        {
            // Takes the smaller of the two values: balance 30.00 and outstanding 45.50 gives
            // 30.00, while balance 80.00 gives 45.50.
            get { return Math.Min(StoredValueBalance, OutstandingBalance); }
        }

        protected override async Task OnInitializedAsync()
        {
            // Reads the stored value settings from the bootstrap info before the amount is
            // prefilled.
            var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            _storedValueSettings = bootstrapInfo.StoredValueSettings;

            // Parameters are already assigned when `OnInitializedAsync` runs, so the prefill uses
            // the parent's values: outstanding 45.50 with balance 30.00 prefills 30.00.
            // Initialization runs once per instance, so later parameter changes do not update the
            // amount.
            _storedValueModel.StoredValueAmount = OutstandingBalance > StoredValueBalance ? StoredValueBalance : OutstandingBalance;

            await base.OnInitializedAsync();
        }

        protected override Task OnParametersSetAsync()
        {
            return base.OnParametersSetAsync();
        }

        private async Task PayWithStoredValue(EditContext context)
        {
            // A repeat submit returns at once. `context.Validate()` returns false when any
            // validation message is stored, which also stops the payment.
            if (_submitting || !context.Validate())
                return;

            // The flag is set before awaiting `Pay`, so a click arriving during the await is
            // rejected.
            _submitting = true;
            await Pay.InvokeAsync(_storedValueModel.StoredValueAmount);
        }

        /// <summary>
        /// Runs the checks in a fixed order and keeps only the first failure: no balance, more than
        /// two decimal places, zero or negative, above `OutstandingBalance`, above
        /// `StoredValueBalance`, then above their minimum. The decimals check compares the amount
        /// with its `decimal.Round` to `_roundingConstant` places; for example, 12.346 rounds to
        /// 12.35, differs, and is rejected. With balance 30.00, outstanding 45.50 and amount 40.00,
        /// the outstanding check passes and the balance check fails. When every check passes, the
        /// method returns without adding anything.
        /// </summary>
        private async Task ValidateStoredValuePaymentAmount(BootstrapEditForm.BootstrapValidationArgs args)
        {
            // Removes the messages from the previous attempt so a corrected amount is no longer
            // flagged.
            args.ValidationMessageStore.Clear();
            LocalizedString errorMsg;
            // Checked first, so a person with no balance sees the top-up message whatever amount
            // was typed.
            if (StoredValueBalance <= 0m)
                errorMsg = _localizer["You do not have any {0}. Please top up to continue.", StoredValueName];
            else if (_storedValueModel.StoredValueAmount != decimal.Round(_storedValueModel.StoredValueAmount, _roundingConstant))
                errorMsg = _localizer["The amount entered {0} has more than {1} numbers after the decimal point.",
                    _storedValueModel.StoredValueAmount, _roundingConstant];
            else if (_storedValueModel.StoredValueAmount <= 0m)
                errorMsg = _localizer["Please enter an amount greater than {0}.", _cultureProvider.FormatCurrency(0)];
            else if (_storedValueModel.StoredValueAmount > OutstandingBalance)
                errorMsg = _localizer[
                    "You cannot pay more than the amount due. Please enter an amount less than or equal to {0}.",
                    _cultureProvider.FormatCurrency(OutstandingBalance)];
            else if (_storedValueModel.StoredValueAmount > StoredValueBalance)
                errorMsg = _localizer[
                    "The amount entered {0} is more than the remaining {1} balance {2}. Please update the amount and try again.",
                    _cultureProvider.FormatCurrency(_storedValueModel.StoredValueAmount), StoredValueName,
                    _cultureProvider.FormatCurrency(StoredValueBalance)];
            else if (_storedValueModel.StoredValueAmount > _maxStoredValuePayment)
                errorMsg = _localizer[
                    "The amount entered {0} is more than the maximum payable {1} balance {2}. Please update the amount and try again.",
                    _cultureProvider.FormatCurrency(_storedValueModel.StoredValueAmount), StoredValueName,
                    _cultureProvider.FormatCurrency(_maxStoredValuePayment)];
            else return;

            // `LocalizedString` converts implicitly to its text here, so a blank localized message
            // adds nothing.
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // The message is keyed to the `StoredValueAmount` field and is also opened as an
                // error banner.
                args.ValidationMessageStore.Add(
                    () => _storedValueModel.StoredValueAmount,
                    errorMsg);
                _bannerService.Open(errorMsg, BannerVariant.Error);
            }
        }

        /// <summary>
        /// The form model: the single amount field that the input binds to and the validation
        /// handler checks.
        /// </summary>
        internal class StoredValueModel
        {
            [Required]
            public decimal StoredValueAmount { get; set; }
        }
    }
}
