/*
 * Renders a modal that offers optional product extras in display order, drawing a quantity stepper
 * card or a donation card for each and prefilling it from the matching basket line. Each card
 * reports changes through a callback into AddEExtra, which keeps at most one pending change per
 * extra id in _extrasToAdd. Confirm hands that list to the cascaded modal instance when it closes,
 * and No Thanks cancels it. The component needs a cascading ModalInstance plus non-null Extras and
 * CurrentExtras before it first renders.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class UpsellExtrasModal : ComponentBase
{
	#region Properties

	[CascadingParameter]
	public ModalInstance Instance { get; set; }

	[Inject]
	private IStringLocalizer<UpsellExtrasModal> _localizer { get; set; }

	[Parameter]
	public List<EProductExtraResponse> Extras { get; set; }
	[Parameter]
	public BasketExtraInfo CurrentExtras { get; set; }

	#endregion
	#region Private Properties

	/// <summary>
	/// Pending changes, kept unique by ExtraId; this list is the modal's result when it closes.
	/// </summary>
	private List<EProductExtra> _extrasToAdd = new List<EProductExtra>();
	private bool _isDonationSubmitted = false;

	#endregion
	#region Rendering

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex flex-column justify-content-between");

		builder.OpenElement(2, "div");

		builder.OpenComponent<Text>(3);
		builder.AddAttribute(4, "DisableMargin", true);
		builder.AddAttribute(5, "Typography", Typography.H4);
		builder.AddAttribute(6, "ChildContent", (RenderFragment)(title => title.AddContent(7, _localizer["Extras"])));
		builder.CloseComponent();

		builder.OpenComponent<Text>(8);
		builder.AddAttribute(9, "DisableMargin", true);
		builder.AddAttribute(10, "Typography", Typography.Caption);
		builder.AddAttribute(11, "ChildContent", (RenderFragment)(subtitle => subtitle.AddContent(12, _localizer["(Optional)"])));
		builder.CloseComponent();

		builder.CloseElement();

		builder.OpenElement(13, "div");
		builder.AddAttribute(14, "class", "pb-3 upsell-extras__container");

		// Extras and CurrentExtras must not be null. Only QuantityInput and DecimalInput extras get a card;
		// any other type renders nothing.
		foreach (var extra in Extras.OrderBy(e => e.DisplayOrder))
		{
			// This is null when the extra is not yet in the basket, so the card starts at a
			// quantity of 0 or a donation of 0.0m.
			BasketLineInfo currentLine = CurrentExtras.Lines.FirstOrDefault(e => e.ExtraId == extra.Id);

			if (extra.Type == EProductExtraType.QuantityInput)
			{
				builder.OpenComponent<AddOnStepperCard>(15);
				builder.AddAttribute(16, "Title", extra.Name);
				builder.AddAttribute(17, "Description", extra.Description);
				builder.AddAttribute(18, "MoreInformation", extra.MoreInformation);
				builder.AddAttribute(19, "ExtraType", EProductExtraType.QuantityInput);
				builder.AddAttribute(20, "UnitPrice", extra.DefaultPrice);
				builder.AddAttribute(21, "ExtraId", extra.Id);
				builder.AddAttribute(22, "Quantity", currentLine?.Quantity ?? 0);
				// Each foreach iteration has its own extra variable, so every callback stamps the
				// type of the card that raised it.
				builder.AddAttribute(23, "QuantityUpdated", EventCallback.Factory.Create<EProductExtra>(this, e => AddEExtra(e, extra.Type)));
				builder.CloseComponent();
			}
			else if (extra.Type == EProductExtraType.DecimalInput)
			{
				builder.OpenComponent<AddOnDonationCard>(24);
				builder.AddAttribute(25, "Title", extra.Name);
				builder.AddAttribute(26, "Description", extra.Description);
				builder.AddAttribute(27, "MoreInformation", extra.MoreInformation);
				builder.AddAttribute(28, "ExtraType", EProductExtraType.DecimalInput);
				builder.AddAttribute(29, "ExtraId", extra.Id);
				builder.AddAttribute(30, "DonationAdded", EventCallback.Factory.Create<EProductExtra>(this, d => AddEExtra(d, extra.Type)));
				// A donation already in the basket is shown as its line total without the admin
				// fee.
				builder.AddAttribute(31, "Donation", currentLine?.LineTotalWithoutAdminFee ?? 0.0m);
				builder.AddAttribute(32, "DefaultDonation", extra.DefaultPrice ?? 0.0m);
				builder.AddAttribute(33, "IsDonationSubmitted", _isDonationSubmitted);
				builder.CloseComponent();
			}
		}

		builder.CloseElement();

		builder.OpenComponent<ModalActions>(34);
		builder.AddAttribute(35, "ChildContent", (RenderFragment)(actions =>
		{
			actions.OpenComponent<Button>(36);
			actions.AddAttribute(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			// Confirm stays disabled until at least one change is recorded. The EventCallback is
			// created with this as receiver, so the component re-renders after each card update
			// and this value is re-evaluated.
			actions.AddAttribute(38, "Disabled", !_extrasToAdd.Any());
			actions.AddAttribute(39, "ChildContent", (RenderFragment)(label => label.AddContent(40, _localizer["Confirm"])));
			actions.CloseComponent();

			actions.OpenComponent<Button>(41);
			// Cancel closes the modal without returning the pending list.
			actions.AddAttribute(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
			actions.AddAttribute(43, "Variant", Variant.Secondary);
			actions.AddAttribute(44, "ChildContent", (RenderFragment)(label => label.AddContent(45, _localizer["No Thanks"])));
			actions.CloseComponent();
		}));
		builder.CloseComponent();

		builder.CloseElement();
	}

	#endregion
	#region Private Methods

	private void AddEExtra(EProductExtra extra , EProductExtraType type)
	{
		// Removing first makes repeated updates replace each other. For example, a stepper set to
		// 1 and then to 2 leaves only the entry with 2.
		_extrasToAdd.RemoveAll(e => e.ExtraId == extra.ExtraId);

		// The type comes from the rendered extra rather than from what the card filled in.
		extra.Type= type;

		// A change to an extra already in the basket is always kept, including a zero that removes
		// it.
		if (CurrentExtras.Lines.Exists(e => e.ExtraId == extra.ExtraId))
		{
			_extrasToAdd.Add(extra);
			return;
		}

		// A new extra is recorded only when it is non-zero. If a stepper for an extra not in the
		// basket goes 1 → 0, RemoveAll drops the entry and nothing is added, which can disable
		// Confirm again.
		if (extra.Quantity != 0 || extra.Amount != 0)
		{
			_extrasToAdd.Add(extra);
		}
	}

	private void Close()
	{
		Instance.Close(_extrasToAdd);
	}

	#endregion

}
