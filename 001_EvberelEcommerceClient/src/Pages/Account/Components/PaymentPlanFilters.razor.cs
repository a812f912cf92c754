/*
 * Renders a two-select filter form bound to one PaymentPlanFiltersRequest, with one select for
 * status and one for masked card. The status options are built once, from the PaymentPlans present
 * at initialization. The card options are rebuilt from PaymentPlans on every parameter set. Each
 * select begins with an empty-value option. A change in either select writes that field into the
 * shared request and raises OnFiltersChanged with the whole request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

namespace Evberel.Ecommerce.Client.Pages.Account.Components
{
    public class PaymentPlanFilters : ComponentBase
    {
        [Inject] private IStringLocalizer<PaymentPlanFilters> _localizer { get; set; }
        /// <summary>
        /// The one request holds both selections, so a change to either select sends the current
        /// value of the other as well.
        /// </summary>
        private PaymentPlanFiltersRequest _selectedFilters = new PaymentPlanFiltersRequest();
        [Parameter] public EventCallback<PaymentPlanFiltersRequest> OnFiltersChanged { get; set; }
        [Parameter] public List<GuestPaymentPlanInfo> PaymentPlans { get; set; } = new List<GuestPaymentPlanInfo>();

        [Parameter] public string Class { get; set; }

        /// <summary>
        /// This list only grows: SetStatusFilter adds only statuses not yet present, and it is
        /// called only from OnInitialized.
        /// </summary>
        private List<string> _statuses = new List<string>();
        /// <summary>
        /// Replaced in OnParametersSet, so the card options follow each new PaymentPlans list.
        /// </summary>
        private List<string> _maskedCards = new List<string>();
        private EditContext _context;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _context);
            builder.AddAttribute(2, "ChildContent", new RenderFragment<EditContext>(context => formBuilder =>
            {
                formBuilder.OpenElement(3, "div");
                formBuilder.AddAttribute(4, "class", "w-100 row");

                formBuilder.OpenElement(5, "div");
                formBuilder.AddAttribute(6, "class", "d-flex flex-column mb-2 col-6");
                formBuilder.OpenComponent<SelectInput<string>>(7);
                // ValidateFor and ValueExpression point at the same property that
                // HandleStatusSelect writes, so validation and binding agree.
                formBuilder.AddAttribute(8, "ValidateFor", (Expression<Func<string>>)(() => _selectedFilters.Status));
                formBuilder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => _selectedFilters.Status));
                formBuilder.AddAttribute(10, "DisplayName", _localizer["Status"].Value);
                formBuilder.AddAttribute(11, "Name", _localizer["Status"].Value);
                formBuilder.AddAttribute(12, "Value", _selectedFilters.Status);
                formBuilder.AddAttribute(13, "class", "input--border");
                formBuilder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleStatusSelect));
                formBuilder.AddAttribute(15, "ChildContent", new RenderFragment(optionsBuilder =>
                {
                    optionsBuilder.OpenComponent<SelectInputOption<string>>(16);
                    // Leading option with an empty value; choosing it sets Status to an empty
                    // string, and that string is passed to the parent unchanged.
                    optionsBuilder.AddAttribute(17, "Value", string.Empty);
                    optionsBuilder.CloseComponent();
                    foreach (var status in _statuses)
                    {
                        optionsBuilder.OpenComponent<SelectInputOption<string>>(18);
                        optionsBuilder.AddAttribute(19, "Value", status);
                        optionsBuilder.AddAttribute(20, "ChildContent", new RenderFragment(textBuilder =>
                        {
                            textBuilder.AddContent(21, status);
                        }));
                        optionsBuilder.CloseComponent();
                    }
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(22, "\r\n        ");

                formBuilder.OpenElement(23, "div");
                formBuilder.AddAttribute(24, "class", "d-flex flex-column mb-2 col-6");
                formBuilder.OpenComponent<SelectInput<string>>(25);
                // Same wiring as the status select, bound to MaskedCard and written through
                // HandleCardSelect.
                formBuilder.AddAttribute(26, "ValidateFor", (Expression<Func<string>>)(() => _selectedFilters.MaskedCard));
                formBuilder.AddAttribute(27, "ValueExpression", (Expression<Func<string>>)(() => _selectedFilters.MaskedCard));
                formBuilder.AddAttribute(28, "DisplayName", _localizer["Card"].Value);
                formBuilder.AddAttribute(29, "Name", _localizer["Card"].Value);
                formBuilder.AddAttribute(30, "Value", _selectedFilters.MaskedCard);
                formBuilder.AddAttribute(31, "class", "input--border");
                formBuilder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleCardSelect));
                formBuilder.AddAttribute(33, "ChildContent", new RenderFragment(optionsBuilder =>
                {
                    optionsBuilder.OpenComponent<SelectInputOption<string>>(34);
                    optionsBuilder.AddAttribute(35, "Value", string.Empty);
                    optionsBuilder.CloseComponent();
                    foreach (var card in _maskedCards)
                    {
                        optionsBuilder.OpenComponent<SelectInputOption<string>>(36);
                        optionsBuilder.AddAttribute(37, "Value", card);
                        optionsBuilder.AddAttribute(38, "ChildContent", new RenderFragment(textBuilder =>
                        {
                            textBuilder.AddContent(39, card);
                        }));
                        optionsBuilder.CloseComponent();
                    }
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Pending is preselected and OnFiltersChanged fires during initialization, so the
            // parent's first filter already has this status.
            HandleStatusSelect(InstallmentStatus.Pending.ToString());
            // Only statuses in the PaymentPlans passed at initialization become options; statuses
            // that appear only in later PaymentPlans lists are never added.
            SetStatusFilter(PaymentPlans);
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            // A new EditContext is built around the same request on every parameter set, so the
            // selections survive while the form's validation state starts over.
            _context = new EditContext(_selectedFilters);
            // Distinct keeps first-seen order: masked cards A, A, B give the options A and B.
            _maskedCards = PaymentPlans.Select(pp => pp.MaskedCardNumber).Distinct().ToList();
            base.OnParametersSet();
        }

        private void SetStatusFilter(List<GuestPaymentPlanInfo> paymentplans)
        {
            // Statuses are compared by their string form; for example, plans with statuses
            // Pending, Pending and another status add two entries, in first-seen order.
            foreach (var paymentPlan in paymentplans.Where(paymentPlan => !_statuses.Contains(paymentPlan.Status.ToString())))
            {
                _statuses.Add(paymentPlan.Status.ToString());
            }
        }

        private void HandleStatusSelect(string e)
        {
            _selectedFilters.Status = e;
            // The callback's task is not awaited, so this method returns without waiting for the
            // parent's handler.
            OnFiltersChanged.InvokeAsync(_selectedFilters);
        }

        private void HandleCardSelect(string e)
        {
            _selectedFilters.MaskedCard = e;
            OnFiltersChanged.InvokeAsync(_selectedFilters);
        }
    }
}
