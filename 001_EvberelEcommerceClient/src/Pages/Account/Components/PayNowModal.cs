/*
 * Runs a confirm-then-pay flow for a set of selected installments inside a modal, then reports
 * which of them were paid and which failed. The render tree is built by hand in three parts: a
 * title driven by the submitting and completed flags, a body wrapped in an ActivityStatusView
 * bound to the shared monitor, and an actions row. Confirm is the only method that changes state.
 * It awaits the PayNow delegate through the monitor, sorts SelectedInstallments by the installment
 * ids in the responses, and switches the body and buttons to the result view.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.PaymentPlans;
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.Client.Shared.Components;

namespace Evberel.Ecommerce.Client.Pages.Account.Components;

public class PayNowModal:ComponentBase
{
		/// <summary>
		/// Supplied by the enclosing modal. Cancel ends the dialog from the confirm view, and
		/// Close(true) ends it from the result view.
		/// </summary>
		[CascadingParameter] public ModalInstance Instance { get; set; } = default!;
	
		[Parameter] public IEnumerable<GuestPaymentPlanInfo>? SelectedInstallments { get; set; }
		[Parameter] public Func<Task<List<PayInstallmentsResponse>>>? PayNow { get; set; }

		[Inject] private IStringLocalizer<PayNowModal> _localizer { get; set; } = default!;
		
		private ActivityMonitor _monitor = new();
		private bool _isSubmitting;
		private bool _hasSuccess => _successfulInstallments is not null && _successfulInstallments.Any();
		private bool _payNowCompleted;
		/// <summary>
		/// Submitting is checked first, so "Paying..." shows during the call even though completion
		/// is only set afterwards. The title then reads "Process Complete", and before any confirm
		/// it reads "Pay Now".
		/// </summary>
		private string _pageTitle => _isSubmitting ? _localizer["Paying..."] : _payNowCompleted ? _localizer["Process Complete"] : _localizer["Pay Now"];
		private List<PayInstallmentsResponse> _responses { get; set; } = new();
		private List<GuestPaymentPlanInfo> _successfulInstallments { get; set; } = new();
		private List<GuestPaymentPlanInfo> _failedInstallments { get; set; } = new();

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "text-center mb-3");
			builder.OpenComponent<Text>(2);
			builder.AddAttribute(3, "Typography", Typography.h6);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddContent(5, _pageTitle)));
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "mb-3 pay-now-modal");
			builder.OpenComponent<ActivityStatusView>(8);
			// The same monitor that Confirm passes PayNow through, which ties the Loading and
			// Loaded fragments to that call.
			builder.AddAttribute(9, "Monitor", (IStateMonitor)_monitor);
			builder.AddAttribute(10, "Loading", (RenderFragment)RenderLoading);
			builder.AddAttribute(11, "Loaded", (RenderFragment)RenderLoaded);
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenComponent<ModalActions>(12);
			builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderActions);
			builder.CloseComponent();
		}

		private void RenderLoading(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex justify-content-center p-4");
			builder.OpenComponent<Loader>(2);
			builder.CloseComponent();
			builder.CloseElement();
		}

		/// <summary>
		/// Before completion, it lists the selected installments for confirmation and renders
		/// nothing when there are none. After completion, the success and failure tables are
		/// independent. Both can appear, or neither when no response id matches a selected
		/// installment.
		/// </summary>
		private void RenderLoaded(RenderTreeBuilder builder)
		{
			if (!_payNowCompleted)
			{
				if (SelectedInstallments is not null && SelectedInstallments.Any())
				{
					builder.OpenElement(0, "div");
					builder.AddAttribute(1, "class", "d-flex flex-column gap-1");
					builder.OpenComponent<Text>(2);
					builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, _localizer["Would you like to pay the following installments?"].Value)));
					builder.CloseComponent();
					builder.OpenComponent<PayNowTable>(5);
					builder.AddAttribute(6, "Installments", SelectedInstallments.ToList());
					builder.CloseComponent();
					builder.CloseElement();
				}
			}
			else
			{
				if (_successfulInstallments is not null && _successfulInstallments.Count > 0)
				{
					builder.OpenElement(7, "div");
					builder.AddAttribute(8, "class", "mb-3");
					builder.OpenComponent<PayNowTable>(9);
					builder.AddAttribute(10, "Success", true);
					builder.AddAttribute(11, "Installments", _successfulInstallments);
					builder.CloseComponent();
					builder.CloseElement();
				}

				// The failure table also receives the raw responses, so it can show
				// per-installment details beyond the failed list itself.
				if (_failedInstallments is not null && _failedInstallments.Count > 0 && _responses is not null)
				{
					builder.OpenElement(12, "div");
					builder.OpenComponent<Text>(13);
					builder.AddAttribute(14, "DisableMargin", true);
					builder.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, _localizer["The following payments were unsuccessful:"].Value)));
					builder.CloseComponent();
					builder.OpenComponent<PayNowTable>(17);
					builder.AddAttribute(18, "Error", true);
					builder.AddAttribute(19, "Installments", _failedInstallments);
					builder.AddAttribute(20, "Responses", _responses);
					builder.CloseComponent();
					builder.CloseElement();
				}
			}
		}

		/// <summary>
		/// Confirm and Cancel stay disabled while _isSubmitting is true, so a second click cannot
		/// start another payment while the first is awaited. Once completed, only Close is offered.
		/// </summary>
		private void RenderActions(RenderTreeBuilder builder)
		{
			if (!_payNowCompleted)
			{
				builder.OpenComponent<Button>(0);
				builder.AddAttribute(1, "Disabled", _isSubmitting);
				builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
				builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, _localizer["Confirm"].Value)));
				builder.CloseComponent();
				builder.OpenComponent<Button>(5);
				builder.AddAttribute(6, "Disabled", _isSubmitting);
				builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
				builder.AddAttribute(8, "Variant", Variant.Filled);
				builder.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, _localizer["Cancel"].Value)));
				builder.CloseComponent();
				return;
			}

			builder.OpenComponent<Button>(11);
			builder.AddAttribute(12, "Variant", Variant.Filled);
			builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Instance.Close(true)));
			builder.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, _localizer["Close"].Value)));
			builder.CloseComponent();
		}

		/// <summary>
		/// When PayNow is null, nothing happens and the modal stays in its confirm state.
		/// </summary>
		private async Task Confirm()
		{
			if (PayNow is not null)
			{
				_isSubmitting = true;

				_responses = await _monitor.RunTask(PayNow());
				// An installment counts as failed or succeeded by whether its Id appears among the
				// failing or succeeding response ids. For example, with responses {1: success, 2:
				// failure} and selected {1, 2, 3}, failed is [2], successful is [1], and 3 appears
				// in neither table.
				_failedInstallments = SelectedInstallments!.Where(x => _responses.Where(y => !y.Success).Select(y => y.InstallmentId).Contains(x.Id)).ToList();
				_successfulInstallments = SelectedInstallments!.Where(x => _responses.Where(y => y.Success).Select(y => y.InstallmentId).Contains(x.Id)).ToList();

				// Clearing submitting and setting completed together moves the title to "Process
				// Complete", the body to the result tables and the actions to the single Close
				// button on the next render.
				_isSubmitting = false;
				_payNowCompleted = true;
			}
		}
}
