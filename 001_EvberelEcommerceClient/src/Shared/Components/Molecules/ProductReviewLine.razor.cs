/*
 * Renders one product line of a review list by filling the three slots of ProductLineTemplate in
 * Review mode: a description with the title, an optional caption and green display lines; an
 * adjuster picked from Type, Min and Max; and a price with an optional original price. The
 * component keeps no quantity or selection of its own. The _decimalQuantity and _selected setters
 * only forward new values through QuantityChanged and SelectedChanged, so the parent must pass
 * them back as parameters before the display changes. When the bounded editor reports an overflow,
 * a Maximum overflow opens an error banner and every overflow is then raised through
 * QuantityExceeded.
 */
using Evberel.Ecommerce.Client.Shared.Components.Helpers;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;
using TraderX.Core.Essentials.Shared.Services;
using System.Linq;
using System;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules
{
	public class ProductReviewLine : ComponentBase
	{
		/// <summary>
		/// A name-only attribute that every element rendered here carries; its value is used as it
		/// stands.
		/// </summary>
		private const string ScopeAttribute = "b-wf3wsguxni";

		/// <summary>
		/// Ceiling given to the bounded editor when Max is 0. For example, Min 1 and Max 0 produce
		/// an editor range of 1 to 100.
		/// </summary>
		private const int DefaultMaxQuantity = 100;

		[Parameter, EditorRequired]
		public string Title { get; set; }

		[Parameter]
		public RenderFragment TitleEndContent { get; set; }

		[Parameter]
		public string TitleLabel { get; set; }

		[Parameter]
		public ProductLineType Type { get; set; }

		[Parameter]
		public int Quantity { get; set; }

		[Parameter]
		public EventCallback<int> QuantityChanged { get; set; }

		[Parameter]
		public bool Selected { get; set; }

		[Parameter]
		public EventCallback<bool> SelectedChanged { get; set; }

		[Parameter, EditorRequired]
		public decimal Price { get; set; }

		[Parameter]
		public bool IsEditing { get; set; }

		[Parameter]
		public decimal? OriginalPrice { get; set; }

		[Parameter]
		public List<string> DisplayText { get; set; }

		[Parameter]
        public decimal? Min { get; set; }

		[Parameter]
        public decimal? Max { get; set; }

		/// <summary>
		/// The tuple carries the overflow kind, the Title, and Min, or 0 when Min is null.
		/// </summary>
		[Parameter]
		public EventCallback<(QuantityExceededEvent, string, decimal)> QuantityExceeded { get; set; }

		[Inject]
		private IEvberelBannerService _evberelBannerService { get; set; }

		[Inject]
        private ICultureProvider _cultureProvider { get; set; }

		/// <summary>
		/// Outside editing, the title carries the count, e.g. "Socks x 3" for an Integer line; other
		/// types show "x 1" or "x 0" from Selected.
		/// </summary>
		private string _formatTitle
		{
			get
			{
				if(!IsEditing)
				{
					var suffixTitle = Type == ProductLineType.Integer
						? $"{Quantity}" : Selected ? "1" : "0";

					return $"{Title} x {suffixTitle}";
				}

				return Title;
			}
		}

		/// <summary>
		/// Any line with an OriginalPrice gets the success colour on its price row, and this holds
		/// while editing too.
		/// </summary>
		private string _salePriceClass
        {
			get
			{
				if (OriginalPrice.HasValue)
				{
					return "text-success m-0";
				}

				return "m-0";
			}
		}

		private bool _selected
		{
			get
            {
				return Selected;
            }

			// A setter can't await, so the event is started and not awaited. Selected stays
			// unchanged until the parent passes a new value back.
			set
            {
                _ = HandleSelectedChanged(value);
            }
        }
		
		/// <summary>
		/// Bridges the int Quantity to the decimal value that QuantityEditor works with.
		/// </summary>
		private decimal _decimalQuantity
		{
			get
            {
                return (decimal)this.Quantity;
            }

			// Convert.ToInt32 rounds to the nearest integer and sends ties to the even number, so
			// 2.5 gives 2 and 3.5 gives 4. A value outside the int range throws.
			set
            {
				_ = HandleQuantityChanged(Convert.ToInt32(value));
            }
		}

		/// <summary>
		/// Sequence numbers are fixed per call site so the renderer can match frames between
		/// renders. The gaps between 3, 27 and 50 are taken by the numbers the fragments below use.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<ProductLineTemplate>(0);
			builder.AddAttribute(1, "Editing", IsEditing);
			builder.AddAttribute(2, "Mode", ProductLineTemplateMode.Review);
			builder.AddAttribute(3, "Description", (RenderFragment)RenderDescription);
			builder.AddAttribute(27, "Adjuster", (RenderFragment)RenderAdjuster);
			builder.AddAttribute(50, "Price", (RenderFragment)RenderPrice);
			builder.CloseComponent();
		}

		private void RenderDescription(RenderTreeBuilder builder)
		{
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, ScopeAttribute);

			builder.OpenComponent<Text>(6);
			builder.AddAttribute(7, "DisableMargin", true);
			// The lambda reads _formatTitle at render time, so the title always reflects the
			// current Quantity, Selected and IsEditing.
			builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, _formatTitle)));
			builder.CloseComponent();

			if (!string.IsNullOrWhiteSpace(TitleLabel))
			{
				builder.OpenElement(10, "div");
				builder.AddAttribute(11, ScopeAttribute);
				builder.OpenComponent<Text>(12);
				builder.AddAttribute(13, "DisableMargin", true);
				builder.AddAttribute(14, "Typography", Typography.Caption);
				builder.AddAttribute(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, TitleLabel)));
				builder.CloseComponent();
				builder.CloseElement();
			}

			// Each entry gets its own caption row. The loop reuses sequence numbers 17 to 24 for
			// every item, which is allowed for repeated content from one call site.
			if (DisplayText != null && DisplayText.Any())
			{
				foreach (var displayTextItem in DisplayText)
				{
					builder.OpenElement(17, "div");
					builder.AddAttribute(18, "class", "text-success");
					builder.AddAttribute(19, ScopeAttribute);
					builder.OpenComponent<Text>(20);
					builder.AddAttribute(21, "DisableMargin", true);
					builder.AddAttribute(22, "Typography", Typography.Caption);
					builder.AddAttribute(23, "ChildContent", (RenderFragment)(content => content.AddContent(24, displayTextItem)));
					builder.CloseComponent();
					builder.CloseElement();
				}
			}

			builder.CloseElement();
			// The whitespace and TitleEndContent come after the closing div, so they sit outside
			// the description block. A null TitleEndContent adds nothing.
			builder.AddMarkupContent(25, "\r\n        ");
			builder.AddContent(26, TitleEndContent);
		}

		private void RenderAdjuster(RenderTreeBuilder builder)
		{
			builder.OpenElement(28, "div");
			builder.AddAttribute(29, "class", "d-flex flex-grow-1 justify-content-center");
			builder.AddAttribute(30, ScopeAttribute);

			if (Type == ProductLineType.Integer)
			{
				// There are three cases. With no bounds, a free editor is shown. With equal
				// non-zero bounds, the quantity is fixed and shown as plain text. Any other mix,
				// including Min and Max both 0 or only one bound set, gives a bounded editor.
				if (!Min.HasValue && !Max.HasValue)
				{
					builder.OpenComponent<QuantityEditor>(42);
					builder.AddAttribute(43, "Size", QuantityEditor.EditorSize.Small);
					builder.AddAttribute(44, "Value", _decimalQuantity);
					builder.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _decimalQuantity = value));
					builder.CloseComponent();
				}
				else if (Min == Max && Max != 0)
				{
					builder.OpenElement(39, "div");
					builder.AddAttribute(40, ScopeAttribute);
					builder.AddContent(41, _decimalQuantity);
					builder.CloseElement();
				}
				else
				{
					// Here a Max of 0 means no upper limit and is replaced by DefaultMaxQuantity.
					// This is the only editor wired to ValueExceeded.
					builder.OpenComponent<QuantityEditor>(31);
					builder.AddAttribute(32, "Class", "align-self-center");
					builder.AddAttribute(33, "Min", Min);
					builder.AddAttribute(34, "Max", Max == 0 ? DefaultMaxQuantity : Max);
					builder.AddAttribute(35, "ValueExceeded", EventCallback.Factory.Create<QuantityExceededEvent>(this, QuantityUpdated));
					builder.AddAttribute(36, "Size", QuantityEditor.EditorSize.Small);
					builder.AddAttribute(37, "Value", _decimalQuantity);
					builder.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _decimalQuantity = value));
					builder.CloseComponent();
				}
			}
			else
			{
				// Any Type other than Integer gets a placeholder paragraph naming the type, and no
				// input is rendered.
				builder.OpenElement(46, "p");
				builder.AddAttribute(47, ScopeAttribute);
				builder.AddContent(48, "No component for ");
				builder.AddContent(49, Type);
				builder.CloseElement();
			}

			builder.CloseElement();
		}

		private void RenderPrice(RenderTreeBuilder builder)
		{
			builder.OpenElement(51, "div");
			builder.AddAttribute(52, "class", "d-flex flex-grow-1 justify-content-end " + _salePriceClass);
			builder.AddAttribute(53, ScopeAttribute);

			builder.OpenComponent<Text>(54);
			builder.AddAttribute(55, "DisableMargin", true);
			// Currency formatting goes through the injected culture provider rather than the
			// thread culture.
			builder.AddAttribute(56, "ChildContent", (RenderFragment)(content => content.AddContent(57, _cultureProvider.FormatCurrency(Price))));
			builder.CloseComponent();

			// The original price is hidden while editing, although the success colour from
			// _salePriceClass still applies.
			if (OriginalPrice.HasValue && !IsEditing)
			{
				builder.OpenElement(58, "div");
				builder.AddAttribute(59, "class", "original-price--discounted ms-3");
				builder.AddAttribute(60, ScopeAttribute);
				builder.OpenComponent<Text>(61);
				builder.AddAttribute(62, "DisableMargin", true);
				builder.AddAttribute(63, "ChildContent", (RenderFragment)(content => content.AddContent(64, _cultureProvider.FormatCurrency(OriginalPrice.Value))));
				builder.CloseComponent();
				builder.CloseElement();
			}

			builder.CloseElement();
		}

		private async Task HandleQuantityChanged(int quantity)
		{
			await this.QuantityChanged.InvokeAsync(quantity);
		}

		private async Task HandleSelectedChanged(bool selected)
		{
			await SelectedChanged.InvokeAsync(selected);
		}

        /// <summary>
        /// Only the Maximum case opens a banner, and it quotes Max.Value and Title. OpenErrorBanner
        /// has no await inside, so the banner opens before the parent's QuantityExceeded handler
        /// runs.
        /// </summary>
        private async Task QuantityUpdated(QuantityExceededEvent quantityExceededEvent)
        {
			if(quantityExceededEvent == QuantityExceededEvent.Maximum)
            {
				OpenErrorBanner($"Only {Max.Value} {Title} allowed per person.");
            }

			await QuantityExceeded.InvokeAsync((quantityExceededEvent, Title, Min.GetValueOrDefault()));
		}

		private async Task OpenErrorBanner(string errorMessage)
        {
            _evberelBannerService.Open(errorMessage, BannerVariant.Error);
		}
    }
}
