/*
 * Renders a two-level breadcrumb trail for a guest-services order: a link to the orders list, then
 * a link to the order identified by CrumbId and labelled with Crumb. The list is filled once in
 * OnInitializedAsync, so later changes to Crumb or CrumbId do not alter it. Nothing is rendered
 * unless the JS runtime is in-process, as it is on WebAssembly.
 */
using Evberel.Ecommerce.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components
{
	public class GSBreadCrumbs : ComponentBase
	{
		[Inject] private IJSRuntime _jsRuntime { get; set; }
		[Inject] private IStringLocalizer<Breadcrumbs> _localizer { get; set; }

		[Inject]
		private NavigationManager _navigationManager { get; set; }
		
		[Parameter]
		public string Crumb { get; set; }
		
		[Parameter]
		public string CrumbId { get; set; }
		
		private List<Shared.Models.Crumb> crumbs = new List<Shared.Models.Crumb>();

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (_jsRuntime is not IJSInProcessRuntime)
			{
				return;
			}

			builder.OpenElement(0, "nav");
			builder.AddAttribute(1, "aria-label", "breadcrumb");
			builder.OpenElement(2, "ol");
			builder.AddAttribute(3, "class", "breadcrumb");

			if (crumbs != null && crumbs.Count > 0)
			{
				foreach (var crumb in crumbs.ToList())
				{
					// Crumbs with blank text produce no list item, for example the second crumb
					// when the Crumb parameter is null or empty.
					if (string.IsNullOrWhiteSpace(crumb.DisplayText))
					{
						continue;
					}

					// Compared by reference against the final list entry. If that entry was
					// skipped for blank text, no rendered item gets the active class.
					var isLast = ReferenceEquals(crumb, crumbs[crumbs.Count - 1]);

					builder.OpenElement(4, "li");
					builder.AddAttribute(5, "class", "breadcrumb-item");
					builder.AddAttribute(6, "aria-current", "page");
					builder.OpenElement(7, "a");
					builder.AddAttribute(8, "class", isLast ? "active crumb fw-bold" : "crumb fw-bold");
					builder.AddAttribute(9, "href", crumb.Route);
					// The stored text is upper-cased and looked up in the localizer again, so
					// resource keys must be the upper-case forms of the display text.
					builder.AddContent(10, _localizer[crumb.DisplayText.ToUpper()].Value);
					builder.CloseElement();
					builder.CloseElement();
				}
			}

			builder.CloseElement();
			builder.CloseElement();
		}

		protected override Task OnInitializedAsync()
		{
			crumbs.Add(new Shared.Models.Crumb() { Route = "/guestservices/orders", DisplayText = _localizer["Orders"].Value });
			crumbs.Add(new Shared.Models.Crumb() { Route = $"/guestservices/orders/{CrumbId}", DisplayText = Crumb });
			
			return base.OnInitializedAsync();
		}
	}
}
