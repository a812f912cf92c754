/*
 * Renders one guest's waivers as a collapsible card. The header shows the guest name and a chevron
 * button, and the body holds a WaiverLine per waiver with separators between them. The collapsed
 * state is local: the chevron toggles it, and the new state is reported to the parent through
 * CollapsedChanged. The parent's email validation and sign-button callbacks pass unchanged to
 * every line, together with the guest id, masked email and the signing flags.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout.ValidationModels;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class WaiverGuestCard : ComponentBase
{
	#region Properties

	[Parameter]
	public WaiverGuestInfo WaiverGuestInfo { get; set; }

	[Parameter]
	public bool IsLoading { get; set; }

	[Parameter]
	public bool MustBeSignedByPurchaser { get; set; }

	[Parameter]
	public bool MustBeSignedByOthers { get; set; }

	[Parameter]
	public bool GsModeEnabled { get; set; }

	[Parameter]
	public EventCallback<bool> CollapsedChanged { get; set; }

	[Parameter]
	public EventCallback<GuestWaiverEmailValidationModel> GuestWaiverEmailValidationModelCallBack { get; set; }

	[Parameter]
	public EventCallback<WaiverInfo> OnSignWaiverButtonPressed { get; set; }

	#endregion
	#region Private Properties

	/// <summary>
	/// The card starts expanded. This flag drives both the chevron rotation and the body's
	/// visibility class.
	/// </summary>
	private bool _collapsed = false;

	#endregion
	#region Rendering

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<Card>(0);
		builder.AddAttribute(1, "PaddingDisabled", true);

		builder.AddAttribute(2, "CardTitle", (RenderFragment)(title =>
		{
			title.OpenElement(3, "div");
			title.AddAttribute(4, "class", "d-flex justify-content-between");

			title.OpenElement(5, "div");
			title.AddAttribute(6, "class", "d-flex gap-2 align-items-center");
			title.OpenComponent<Icon>(7);
			title.AddAttribute(8, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>");
			title.CloseComponent();
			title.AddContent(9, " ");
			title.AddContent(10, WaiverGuestInfo.GuestName);
			title.CloseElement();

			title.OpenElement(11, "div");
			title.OpenComponent<IconButton>(12);
			// The chevron gets rotate-180 only while collapsed.
			title.AddAttribute(13, "IconClass", "text-white rotation-base " + (_collapsed ? "rotate-180" : ""));
			title.AddAttribute(14, "Size", 24);
			title.AddAttribute(15, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M21.531 17.031a.751.751 0 0 1-1.062 0L12 8.561l-8.469 8.47a.752.752 0 0 1-1.282-.531.751.751 0 0 1 .22-.531l9-9a.75.75 0 0 1 1.062 0l9 9a.75.75 0 0 1 0 1.062Z\" clip-rule=\"evenodd\"/>");
			title.AddAttribute(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapse));
			title.CloseComponent();
			title.CloseElement();

			title.CloseElement();
		}));

		builder.AddAttribute(17, "CardContent", (RenderFragment)(content =>
		{
			content.OpenElement(18, "div");
			// Collapsing only changes a CSS class, so the WaiverLine components stay rendered and
			// keep their state while hidden.
			content.AddAttribute(19, "class", "waiver-guest-card__content " + (_collapsed ? "" : "waiver-guest-card__content--visible"));

			content.OpenElement(20, "div");
			content.AddAttribute(21, "class", "p-4");

			// WaiverGuestInfo and its Waivers must not be null. With no waivers, the body renders
			// empty.
			foreach (var waiver in WaiverGuestInfo.Waivers)
			{
				content.OpenComponent<WaiverLine>(22);
				content.AddAttribute(23, "WaiverInfo", waiver);
				content.AddAttribute(24, "GuestId", WaiverGuestInfo.GuestId);
				content.AddAttribute(25, "MustBeSignedByPurchaser", MustBeSignedByPurchaser);
				content.AddAttribute(26, "MustBeSignedByOthers", MustBeSignedByOthers);
				content.AddAttribute(27, "MaskedWaiverGuestEmail", WaiverGuestInfo.MaskedEmail);
				content.AddAttribute(28, "GsModeEnabled", GsModeEnabled);
				// This wraps the parent's callback with this component as receiver, so invoking it
				// from a line re-renders this card as well.
				content.AddAttribute(29, "GuestWaiverEmailValidationModelCallback", EventCallback.Factory.Create(this, GuestWaiverEmailValidationModelCallBack));
				content.AddAttribute(30, "OnSignWaiverButtonPressed", EventCallback.Factory.Create(this, OnSignWaiverButtonPressed));
				content.CloseComponent();

				// Comparing by reference with Last() leaves out the separator after the final
				// waiver. Three waivers give two hr elements.
				if (!ReferenceEquals(waiver, WaiverGuestInfo.Waivers.Last()))
				{
					content.AddMarkupContent(31, "<hr>");
				}
			}

			content.CloseElement();
			content.CloseElement();
		}));

		builder.CloseComponent();
	}

	#endregion
	#region Private Methods

	private async Task ToggleCollapse()
	{
		// The state flips before the parent is notified, so CollapsedChanged receives the new
		// value, and true means collapsed.
		_collapsed = !_collapsed;

		await CollapsedChanged.InvokeAsync(_collapsed);
	}

	#endregion
}
