/*
 * Renders the multi-variant flow once its selection list exists. The first FlowStep holds one
 * ProductSelectionContext per variant, each wrapping a ProductSelector. Each context receives its
 * ProductSelectionState and reports changes back into the list. The second FlowStep holds the
 * add-to-cart button, whose state follows the quantities and the busy flag. The numeric arguments
 * identify each frame for diffing and must stay constant for their call site.
 */
using Evberel.Components.Client;
using Evberel.Core;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Collections.Concurrent;
using System.Linq;
using TraderX.Core.Shared.Client.StateManagement;

#nullable disable
namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection
{
    public partial class MultiVariantWithoutGuestsFlow
    {
        /// <summary>
        /// Set only while AddToBasket awaits the basket call. It feeds the button's Disabled state.
        /// </summary>
        private bool _isAddingToBasket = false;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Before the first parameter set the list is null and nothing renders.
            if (_variantProductSelections is not null)
            {
                __builder.OpenComponent<Flow>(0);
                __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<FlowStep>(2);
                    __builder2.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                         // Sorts for display only. A selection without a variant sorts as
                         // DisplayOrder 0, and equal orders fall back to the variant name.
                         foreach (var variant in _variantProductSelections
                                     .OrderBy(x => x.Variant?.DisplayOrder ?? 0)
                                     .ThenBy(x => x.Variant?.Name))
                        {
                         __builder3.OpenComponent<ProductSelectionContext>(4);
                         __builder3.AddAttribute(5, "ProductSelection", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ProductSelectionState>(
                                                    variant
                         ));
                         // Lets the quantity go below the minimum purchase limit, so a variant can
                         // be brought back to zero and left out of the basket.
                         __builder3.AddAttribute(6, "CanDecrementBelowMinPurchaseLimit", true);
                         // Changes come back as new ProductSelectionState values and replace the
                         // entry with the same variant Id.
                         __builder3.AddAttribute(7, "OnProductSelectionChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<ProductSelectionState>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ProductSelectionState>(this, HandleVariantProductSelectionChanged)));
                         __builder3.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                             __builder4.OpenComponent<ProductSelector>(9);
                             // Display switches for the per-variant selector line: a HUD on the
                             // first quantity change, min and max limits, and a subtotal.
                             __builder4.AddAttribute(10, "ShowHudOnFirstQuantityChange", true);
                             __builder4.AddAttribute(11, "ShowMinMaxInProductLine", true);
                             __builder4.AddAttribute(12, "ShowSubtotal", true);
                             __builder4.CloseComponent();
                         }
                         ));
                         __builder3.CloseComponent();
                        }
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(13, "\r\n        ");
                    __builder2.OpenComponent<FlowStep>(14);
                    __builder2.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Evberel.Components.Client.Button>(16);
                        // Disabled when no variant has a positive quantity or while a basket
                        // request is running.
                        __builder3.AddAttribute(17, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                                            !_variantProductSelections.Any(x => x.Quantity > 0) || _isAddingToBasket
                        ));
                        __builder3.AddAttribute(18, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddToBasket)));
                        __builder3.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // The label reads the activity monitor rather than the flag, so it
                            // shows "Loading..." while the wrapped task runs.
                            __builder4.AddContent(20, 
                             _activityMonitor.IsLoading ? _localizer["Loading..."] : _localizer["Add To Cart"]
                            );
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
        }
    }
}
