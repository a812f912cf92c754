/*
 * Renders a guest-services basket search form by hand through RenderTreeBuilder. The form has an
 * order-reference input, a guest-name input and a clear button. The inputs read their values from
 * SearchRequest but never assign to it. Typed text is forwarded as a string through
 * OnUpdateBasketReference or OnUpdateGuestName, so the parent must store it and re-render. An
 * EditContext over SearchRequest is created during initialization and handed to the EditForm that
 * wraps the inputs.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components
{
	public class GSBasketSearch : ComponentBase
	{
		[Parameter]
		public GuestServicesBasketSearchRequest SearchRequest { get; set; }

		[Parameter]
		public EventCallback<string> OnUpdateBasketReference { get; set; }

		[Parameter]
		public EventCallback<string> OnUpdateGuestName { get; set; }

		[Parameter]
		public EventCallback OnClearFilters { get; set; }

		[Parameter]
		public EventCallback<GuestServicesBasketSearchRequest> OnSearch { get; set; }
		
		/// <summary>
		/// Built once from the SearchRequest instance present at initialization, so a different
		/// instance passed in later is not what validation tracks.
		/// </summary>
		private EditContext? _editContext { get; set; }

		[Inject] private IStringLocalizer<GSBasketSearch> _localizer { get; set; }
		
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex gap-2 flex-column ");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "flex-grow-1 p-2 gs-basket-search__container");
			builder.OpenComponent<EditForm>(4);
			builder.AddAttribute(5, "EditContext", _editContext);
			// The lambda ignores its EditContext argument and returns RenderSearchForm as the
			// fragment, so the form body reads SearchRequest and the callbacks directly.
			builder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => RenderSearchForm));
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Sequence numbers restart at 0 because this fragment is diffed as its own tree. They must
		/// stay literal and unique within this method so elements match across renders.
		/// </summary>
		private void RenderSearchForm(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "w-100 d-flex flex-column flex-md-row gap-2 align-items-md-center");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "d-flex flex-column flex-md-row w-100 gap-2");

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "w-100");
			builder.OpenComponent<TextInput>(6);
			builder.AddAttribute(7, "HideValidationMessage", true);
			builder.AddAttribute(8, "DebounceTime", 500);
			// Key-up and value-changed both route to OnUpdateBasketReference, so the parent
			// handler must accept the current text from either path.
			builder.AddAttribute(9, "OnKeyUpCallback", EventCallback.Factory.Create<string>(this, OnUpdateBasketReference));
			builder.AddAttribute(10, "Value", SearchRequest.BasketReference);
			builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, OnUpdateBasketReference));
			builder.AddAttribute(12, "Placeholder", _localizer["Order Reference"].Value);
			// ValueExpression and ValidateFor name the same property, so the input's field
			// identifier in the EditContext is SearchRequest.BasketReference.
			builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => SearchRequest.BasketReference));
			builder.AddAttribute(14, "ValidateFor", (Expression<Func<string>>)(() => SearchRequest.BasketReference));
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(15, "div");
			builder.AddAttribute(16, "class", "w-100");
			builder.OpenComponent<TextInput>(17);
			builder.AddAttribute(18, "HideValidationMessage", true);
			builder.AddAttribute(19, "OnKeyUpCallback", EventCallback.Factory.Create<string>(this, OnUpdateGuestName));
			builder.AddAttribute(20, "Value", SearchRequest.SearchTerm);
			builder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, OnUpdateGuestName));
			builder.AddAttribute(22, "Placeholder", _localizer["First Name Last Name"].Value);
			builder.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => SearchRequest.SearchTerm));
			builder.AddAttribute(24, "DebounceTime", 500);
			builder.AddAttribute(25, "ValidateFor", (Expression<Func<string>>)(() => SearchRequest.SearchTerm));
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();

			builder.OpenComponent<Button>(26);
			builder.AddAttribute(27, "CssClass", "py-2");
			builder.AddAttribute(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFilters));
			builder.AddAttribute(29, "ChildContent", (RenderFragment)(content => content.AddContent(30, _localizer["Clear"].Value)));
			builder.CloseComponent();

			builder.CloseElement();
		}

		/// <summary>
		/// Runs before the first BuildRenderTree, so EditForm never receives an unset context.
		/// SearchRequest must be non-null here or the EditContext constructor throws.
		/// </summary>
		protected override Task OnInitializedAsync()
		{
			_editContext = new EditContext(SearchRequest);
			
			return base.OnInitializedAsync();
		}
		
		private void Search()
		{
			OnSearch.InvokeAsync(SearchRequest);
		}
	}
}
