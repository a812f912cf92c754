/*
 * Shows every active, available variant of one product as its own quantity selector and adds all
 * chosen variants to the basket in one request. The component keeps one ProductSelectionState per
 * variant in a list. Each child context reports changes back through
 * HandleVariantProductSelectionChanged, which swaps the changed entries into a fresh list.
 * AddToBasket checks every selection with a quantity above zero, sends them together through
 * BasketService, and then either resets their quantities to zero or attaches the basket errors to
 * them. Banners show localized warnings for failures.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection
{
    public partial class MultiVariantWithoutGuestsFlow : ComponentBase
    {
        [Inject] private BasketService _basketService { get; set; } = null!;
        [Inject] private IStringLocalizer<MultiVariantWithoutGuestsFlow> _localizer { get; set; } = null!;
        [Inject] private IEProductApi _eProductApi { get; set; } = null!;
        [Inject] private IProductPaymentPlanApi _productPaymentPlanApi { get; set; } = null!;
        [Inject] private IEvberelBannerService _evberelBannerService { get; set; } = null!;
        [Inject] private IEvberelModalService _evberelModalService { get; set; } = null!;

        [Parameter, EditorRequired] public EProductResponse Product { get; set; } = default!;
        [Parameter] public EventCallback OnAddToBasketComplete { get; set; }

        /// <summary>
        /// Wraps the basket call so the render code can read IsLoading and switch the button label.
        /// </summary>
        private ActivityMonitor _activityMonitor = new();

        private List<ProductSelectionState>? _variantProductSelections { get; set; }

        protected override async System.Threading.Tasks.Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Keeps the user's selections when the same product is passed again. Rebuilds only
            // when there is no list, the list is empty, or the first entry belongs to a different
            // product Id. A product with no usable variants yields an empty list, which is rebuilt
            // on each parameter set.
            if (Product is not null
                && (_variantProductSelections is null
                    || !_variantProductSelections.Any()
                    || _variantProductSelections.First().Product.Id != Product.Id))
            {
                _variantProductSelections = new List<ProductSelectionState>();
                // Only variants whose core product is active and which are not marked unavailable
                // get an entry.
                var variants = Product.EProductVariantInfos
                    .Where(x => x.IsCoreProductActive && !x.Unavailable);
                foreach (var variant in variants)
                {
                    _variantProductSelections.Add(new ProductSelectionState(Product, variant));
                }
            }
        }

        public void
            HandleVariantProductSelectionChanged(ProductSelectionState productSelection)
        {
            // Single-item entry point used as the child contexts' OnProductSelectionChanged
            // callback.
            HandleVariantProductSelectionChanged(new List<ProductSelectionState> { productSelection });
        }

        private object _stateChangeMutex = new();

        private void HandleVariantProductSelectionChanged(IEnumerable<ProductSelectionState> productSelections)
        {
            // Serialises replacements of the list so two updates cannot each build on the same old
            // list.
            lock (_stateChangeMutex)
            {
                if (_variantProductSelections is not null)
                {
                    var idsToUpdate = productSelections.Select(p => p.Variant.Id);
                    // Drops old entries by variant Id and appends the incoming ones, so order
                    // changes. For example, [A(1), B(2), C(3)] updated with B becomes [A, C, B'].
                    // The render code sorts by DisplayOrder and Name, so the display order is
                    // unaffected.
                    var newProductSelections = _variantProductSelections.Where(v => !idsToUpdate.Contains(v.Variant.Id))
                        .ToList();
                    newProductSelections.AddRange(productSelections);

                    _variantProductSelections = newProductSelections;
                    StateHasChanged();
                }
            }
        }

        

        public async Task AddToBasket()
        {
            // The flag disables the button for the duration of the request, alongside the activity
            // monitor's loading label.
            _isAddingToBasket = true;
            await _activityMonitor.RunTask(AddAllSelectedVariantsToBasket());
            StateHasChanged();
            _isAddingToBasket = false;
        }

        private async Task AddAllSelectedVariantsToBasket()
        {
            if (_variantProductSelections is null)
                return;

            // Deferred query over the list as it is now. Each later enumeration filters again for
            // a variant and a positive quantity.
            var validProductSelections = _variantProductSelections.Where(x => x.Variant is not null && x.Quantity > 0);

            // A batch is sent only if every selection with a quantity passes its own validation.
            // Otherwise nothing is sent.
            if (validProductSelections.All(v => v.IsValidForSubmission()))
            {
                // Lazy. The old post-basket errors are cleared only when ToList enumerates this
                // while the request is built.
                var genericRequests = validProductSelections
                    .Select(v =>
                    {
                        // Remove existing for clean attempt at correcting bad data
                        v.ClearPostAddToBasketErrors();

                        // Convert to Generic Request
                        return v.ToGenericRequest();
                    });

                // Send to API

                var tieredPriceSearchRequest = this._variantProductSelections.Last().TieredPriceSearchRequest;
                // The tiered price request comes from the last entry of the full list, not only
                // from the submitted selections.
                var tieredPriceSearchResult =
                    await _basketService.AddProducts(new ViewModel.Shared.Models.Basket.GenericBasketRequest()
                    {
                        GenericRequests = genericRequests.ToList(),
                        TieredPriceSearchRequest = tieredPriceSearchRequest
                    });

                if (tieredPriceSearchResult.Succeeded)
                {
                    // Reset Local State after adding to basket
                    validProductSelections = validProductSelections.Select(v => v with { Quantity = 0 });
                    HandleVariantProductSelectionChanged(validProductSelections);
                    await OnAddToBasketComplete.InvokeAsync();
                    _basketService.OnAddedToCart(true);
                }
                else
                {
                    // The result's Reason is used as a localizer key for the banner text.
                    _evberelBannerService.Open(_localizer[tieredPriceSearchResult.Reason], BannerVariant.Warning);
                    // attach final state errors in local state
                    foreach (var variant in validProductSelections)
                    {
                        // Each submitted selection gets the whole result and picks out its own
                        // errors.
                        variant.AssignPostAddToBasketErrors(tieredPriceSearchResult);
                    }

                    _basketService.OnAddedToCart(false);
                }
            }
            else
            {
                // Handle Error Case
                var validationErrors = validProductSelections
                    .SelectMany(v => v.GetValidationErrors());
                // Every validation error key is localized and joined with ", " into a single
                // warning banner.
                _evberelBannerService.Open(
                    string.Join(", ",
                        validationErrors.Select(x => _localizer[x])),
                    BannerVariant.Warning);
            }
        }
    }
}
