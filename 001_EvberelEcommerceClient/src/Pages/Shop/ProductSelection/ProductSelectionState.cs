/*
 * Holds one shopper's in-progress choice of a product and turns it into a basket request. The
 * choice covers the variant, add-ons, attribute filters, event or tiered-price picks, payment plan
 * and rental package. The constructors seed attribute and add-on selections from the product and
 * variant. Validation checks the collected picks against what the variant demands, then appends
 * errors the basket returned for this selection's Reference. ToGenericRequest requires a Variant
 * and assembles the request, delegating add-ons and component products to
 * BuildGenericAddonRequests and BuildComponentProductRequests.
 */
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

/// <summary>
/// As a record, a with-expression copies members shallowly, so a copy shares the same lists and
/// dictionaries and keeps the same Reference; init only stops the collection references being
/// replaced, not their contents changing.
/// </summary>
public record ProductSelectionState
{
    public EProductResponse? Product { get; init; }
    public EProductVariantResponse? Variant { get; init; }
    public List<AddOnSelection> AddOnSelections { get; init; } = new();
    public List<AttributeSelection> AttributeSelections { get; init; } = new();
    public PaymentPlanSelection? PaymentPlanSelection { get; init; }
    public int? SelectedRentalPackageId { get; set; }
    /// <summary>
    /// Keyed by core product id: a reservable component's CoreProductId, or the variant's own
    /// CoreProductId when it has no reservable components.
    /// </summary>
    public Dictionary<int, EventSelection> EventSelections { get; init; } = new();
    /// <summary>
    /// Keyed by core product id, except for a tiered sub-variant, which validation expects under
    /// the variant's Id.
    /// </summary>
    public Dictionary<int, TieredPriceSelection> TieredPriceSelections { get; init; } = new();
    public TieredPriceRequest? TieredPriceSearchRequest { get; set; }
    public EventSeriesResponse? EventSeriesSelection { get; set; }
    public int Quantity { get; init; }
    /// <summary>
    /// Price to use for calculation of total price.
    /// Uses the UnitPrice property if not null
    /// If UnitPrice is null, the product default price is used.
    /// </summary>
    public decimal TotalPrice { get; init; }
    /// <summary>
    /// Stores the Unit Price for the product if this is to be overriden.
    /// Usefull for renewals etc where we need to store an adjusted price.
    /// </summary>
    public decimal? UnitPrice { get; init; }

    /// <summary>
    /// Falls back from the override to the variant price, then to zero; for example, a null
    /// UnitPrice with a variant priced 12.50 gives 12.50, and no variant gives 0.
    /// </summary>
    public decimal GetUnitPrice() => this.UnitPrice ?? this.Variant?.Price ?? decimal.Zero;

    public DateTime FixedStartDate { get; set; }


    /// <summary>
    /// Starts from the stored TotalPrice rather than GetUnitPrice, then adds every add-on with a
    /// positive quantity plus the payment plan admin fee; for example, 100 plus add-ons of 20 and 5
    /// (a third at quantity 0 is skipped) plus a fee of 3 gives 128.
    /// </summary>
    public decimal SelectionTotalPrice => this.TotalPrice
    + this.AddOnSelections.Where(x => x.Quantity > 0).Sum(x => x.SelectionTotalPrice)
    + (this.PaymentPlanSelection?.PaymentPlan?.AdminFeeBaseAndInclusive ?? 0);

    
    /// <summary>
    /// Generated once per instance; it is sent in the request and used to pick this selection's
    /// entry out of the basket's error dictionary.
    /// </summary>
    public Guid Reference = Guid.NewGuid();

    /// <summary>
    /// Null means no basket errors are held for this selection.
    /// </summary>
    private List<string>? PostAddToBasketErrors { get; set; }

    /// <summary>
    /// With only a product, Variant stays null, so validation reports no errors until a variant is
    /// chosen.
    /// </summary>
    public ProductSelectionState(EProductResponse product)
    {
        this.Product = product;

        this.AttributeSelections = product.AvailableEventFilterAttributes
            .Select(x => new AttributeSelection(x)).ToList();
    }

    /// <summary>
    /// True when the variant has at least one sub-variant; this routes validation into the
    /// reservation checks whatever the product type is.
    /// </summary>
    public bool IsTieredSubVariant => this.Variant != null && this.Variant.EProductSubVariantInfos.Any();

    public bool IsCollapsed { get; set; }

    /// <summary>
    /// Chains to the product constructor first so attribute selections exist before the variant's
    /// add-ons and initial start date are set.
    /// </summary>
    public ProductSelectionState(EProductResponse product, EProductVariantResponse variant) : this(product)
    {
        this.Variant = variant;

        this.AddOnSelections = variant.EProductAddonInfos.Select(x => new AddOnSelection(x, null)).ToList();

        this.FixedStartDate = ProductHandlerHelper.GetInitialStartDate(variant);
    }

    /// <summary>
    /// Considers only pre-basket checks, so errors stored from a failed add-to-basket do not block
    /// resubmission.
    /// </summary>
    public bool IsValidForSubmission() => !this.ValidatePreBasketSubmissionErrors().Any();

    /// <summary>
    /// Each check appends its own message, so the same text can appear more than once; the result
    /// is empty when no variant is chosen.
    /// </summary>
    private IEnumerable<string> ValidatePreBasketSubmissionErrors()
    {
        List<string> errors = new();

        if (this.Variant == null) return errors;

        // Event products need an event series unless the variant is a tiered sub-variant, whose
        // picks go through TieredPriceSelections instead.
        if (this.Product!.Type == EProductType.Event && this.EventSeriesSelection == null
        && !IsTieredSubVariant)
            errors.Add("You must complete all event selections.");

        // Lazily evaluated, so each Any call below re-filters the component list.
        var resConfigs = this.Variant!.ComponentProducts.Where(x => x.AllowReservation);

        // RESERVABLE
        if (RESERVABLE_TYPES.Contains(this.Product.Type) || IsTieredSubVariant)
        {
            // Tiered sub-variants are checked even when RequiresReservation is false.
            if (this.Variant.RequiresReservation || IsTieredSubVariant)
            {
                // Components that need selecting
                if (resConfigs != null && resConfigs.Any())
                {
                    if (this.Variant.IsTieredPriceProduct)
                    {
                        // Every reservable component must have a tiered selection under its own
                        // CoreProductId; with ordinary pricing it must have an event selection
                        // instead.
                        if (resConfigs.Any(x => !TieredPriceSelections.ContainsKey(x.CoreProductId)))
                            errors.Add("You must complete all event selections.");
                    }
                    else if (resConfigs.Any(x => !EventSelections.ContainsKey(x.CoreProductId)))
                        errors.Add("You must complete all event selections.");
                }
                else // not  components - Variant is the only reservable product.
                {
                    if (this.Variant.IsTieredPriceProduct || IsTieredSubVariant)
                    {
                        // With no reservable components the variant itself must be selected, keyed
                        // by Id for a sub-variant and by CoreProductId otherwise.
                        if (!TieredPriceSelections.ContainsKey(IsTieredSubVariant ? this.Variant.Id : this.Variant.CoreProductId))
                            errors.Add("You must complete all event selections.");
                    }
                    else
                        if (!EventSelections.ContainsKey(this.Variant.CoreProductId))
                        errors.Add($"You must complete all event selections.");
                }
            }
        }

        // PAYMENT PLAN
        // if product has payment plans and none selected
        if ((this.Variant.AvailableOnPaymentPlan && this.PaymentPlanSelection == null) ||
            // if attaced addon has payment plans and none selected
            this.AddOnSelections.Any(x => x.AddOn.AvailableOnPaymentPlan && x.Quantity > 0 && x.PaymentPlanSelection == null))
        {
            errors.Add("You must make a payment plan selection.");
        }

        // The rental package check applies to the variant and to each add-on with a positive
        // quantity that needs one.
        if (this.Variant.RequiresRentalPackageSelection)
        {
            if (!this.SelectedRentalPackageId.HasValue)
                errors.Add($"You must select a rental package");
        }

        foreach (var addonSelection in this.AddOnSelections)
        {
            if (addonSelection.Quantity > 0 && addonSelection.AddOn.RequiresRentalPackageSelection)
            {
                if (!addonSelection.SelectedRentalPackageId.HasValue)
                    errors.Add($"You must select a rental package for {addonSelection.AddOn.Name}");
            }
        }

        // ADDON REQUIRED RESPONSE
        // any of the attached must have answer quantity, or explicitly chosen not to answer
        foreach (var addon in this.AddOnSelections.Where(x => !x.HasSelection))
        {
            // HasSelection covers both a chosen quantity and an explicit decision not to answer,
            // so only untouched add-ons raise this.
            errors.Add($"{addon.AddOn.Name} Addon requires a response.");
        }

        return errors;
    }

    /// <summary>
    /// Pre-basket errors come first, followed by any errors stored from the last add-to-basket
    /// attempt.
    /// </summary>
    public IEnumerable<string> GetValidationErrors()
    {
        var list = new List<string>();

        list.AddRange(ValidatePreBasketSubmissionErrors());

        if (PostAddToBasketErrors != null && PostAddToBasketErrors.Any())
        {
            list.AddRange(PostAddToBasketErrors);
        }
        return list;
    }

    /// <summary>
    /// Clears out post add to basket errors
    /// </summary>
    public void ClearPostAddToBasketErrors() => this.PostAddToBasketErrors = null;

    /// <summary>
    /// Only a failed result with an entry for this Reference replaces the stored errors; a success
    /// or a missing entry leaves earlier errors in place, so callers clear them with
    /// ClearPostAddToBasketErrors.
    /// </summary>
    public void AssignPostAddToBasketErrors(AddedProductResult result)
    {
        if (result.Succeeded is false)
        {
            IEnumerable<string>? productResult;

            if (result?.Errors != null && result.Errors.Any() && result.Errors.TryGetValue(this.Reference, out productResult))
                this.PostAddToBasketErrors = productResult.ToList();
        }
    }

    /// <summary>
    /// Throws when no variant is chosen; Product is assumed set, which both constructors ensure.
    /// </summary>
    public GenericRequest ToGenericRequest()
    {
        if (this.Variant == null)
            throw new InvalidOperationException($"Cannot call ProductSelection.ToGenericRequest when no Variant is selected");

        // An event selection sets this first, and a tiered selection found afterwards overrides
        // it.
        int? eventId = null;

        // Is event variant
        // Updating to handle tiered variants.
        // Either an event, or a tiered variant will set this property,
        // Event para bookings etc doesn't have use this property, no need.
        if (EventSelections.ContainsKey(Variant.CoreProductId))
            eventId = EventSelections[Variant.CoreProductId].Event.Id;

        // Tiered sub-variants, and variants with no core product, are keyed by the variant's own Id,
        // matching the key checked during validation. For example, CoreProductId 0 and Id 42 give
        // key 42, while CoreProductId 7 gives key 7 unless the variant is a tiered sub-variant.
        var tieredPriceKey = IsTieredSubVariant || Variant.CoreProductId == 0 ? Variant.Id : Variant.CoreProductId;
        if (this.TieredPriceSelections.ContainsKey(tieredPriceKey))
            eventId = this.TieredPriceSelections[tieredPriceKey].Price.EventId;
        
        // The variant Id is always sent; a sub-variant Id is added only for tiered sub-variants.
        var selectedVariantId = Variant.Id;
        int? tieredSubVariantId = null;
        
        if (IsTieredSubVariant) {
            // The dictionary indexer throws KeyNotFoundException if no tiered selection exists
            // under the key, so this relies on validation having passed; the sub-variant is
            // matched by the selected price's core product id.
            var tieredSubVariant = Variant.EProductSubVariantInfos.FirstOrDefault(sv => sv.CoreProductId == TieredPriceSelections[tieredPriceKey].Price.CoreProductId);
            if (tieredSubVariant != null){
                tieredSubVariantId = tieredSubVariant.Id;
            }
        }

        // FixedStartDate is sent only when the variant asks for a start date, and is null
        // otherwise.
        return new GenericRequest()
        {
            ProductId = this.Product!.Id,
            ProductSelectionStateReference = this.Reference,
            Type = Product.Type,

            //INCLUDE SELECTED VARIANT
            VariantId = selectedVariantId,
            SubVariantId = tieredSubVariantId,

            Quantity = Quantity,

            PaymentPlanId = this.PaymentPlanSelection?.PaymentPlan?.PaymentPlanId,

            //INCLUDE SELECTED ADDITIONALS
            Addons = BuildGenericAddonRequests(),

            ProductComponents = BuildComponentProductRequests(),

            EventId = eventId,
            EventSeriesId = this.EventSeriesSelection?.Id,

            AsksForStartDate = this.Variant.AskForStartDate,
            FixedStartDate = this.Variant.AskForStartDate ? FixedStartDate : null,

            RentalPackageId = this.SelectedRentalPackageId,
        };
    }

    /// <summary>
    /// Policy add-ons are always sent, with Response true only when ticked; other add-ons are sent
    /// only with a positive quantity. For example, an unticked policy goes out with quantity 0 and
    /// Response false, while an ordinary add-on at 0 is dropped.
    /// </summary>
    public List<GenericAddonRequest> BuildGenericAddonRequests()
    {
        return AddOnSelections
            .Where(x => x.AddOn.Type == EAddonType.Policy || x.Quantity > 0)
            .Select(x => new GenericAddonRequest
            {
                Id = x.AddOn.Id,
                Quantity = x.Quantity,
                PaymentPlanId = x.PaymentPlanSelection?.PaymentPlan?.PaymentPlanId,
                Type = x.AddOn.Type,
                AsksForStartDate = x.AddOn.AskForStartDate,
                FixedStartDate = x.AddOn.AskForStartDate ? this.FixedStartDate : null,

                // if policy - make response true when quantity > 0 (checked)
                Response = x.AddOn.Type == EAddonType.Policy && x.Quantity > 0,

                RentalPackageId = x.SelectedRentalPackageId
            }).ToList();
    }

    /// <summary>
    /// Collects the parts beyond the variant itself: non-reservable components, plus any event or
    /// tiered selections for core products other than the variant or its sub-variants.
    /// </summary>
    public List<GenericProductComponentRequest> BuildComponentProductRequests()
    {
        var components = new List<GenericProductComponentRequest>();

        if (this.Variant != null)
        {
            if (this.Variant.ComponentProducts != null)
            {
                // Reservable components are left out here and appear only through their event or
                // tiered selections below.
                foreach (var res in this.Variant.ComponentProducts.Where(x => !x.AllowReservation))
                {
                    components.Add(new GenericProductComponentRequest
                    {
                        CoreProductId = res.CoreProductId,
                    });
                }
            }

            // Exclusion list: selections for these core products are already carried by the
            // request's EventId and variant fields.
            var variantCoreProductIds = new List<int>
                {
                    this.Variant.CoreProductId
                };

            if (this.Variant.EProductSubVariantInfos != null && this.Variant.EProductSubVariantInfos.Any())
                variantCoreProductIds.AddRange(this.Variant.EProductSubVariantInfos.Select(s => s.CoreProductId));

            // Filtered on the selection value's CoreProductId, but the component is emitted under
            // the dictionary key.
            foreach (var eventSelection in EventSelections.Where(x => !variantCoreProductIds.Contains(x.Value.CoreProductId)))
            {
                components.Add(new GenericProductComponentRequest
                {
                    CoreProductId = eventSelection.Key,
                    EventId = eventSelection.Value.Event.Id,

                    FixedStartDate = this.FixedStartDate
                    // No reason to add addon or payment plan info.
                });
            }

            foreach (var selection in TieredPriceSelections)
            {
                if (!variantCoreProductIds.Contains(selection.Value.CoreProductId)){
                    components.Add(new GenericProductComponentRequest
                    {
                        CoreProductId = this.IsTieredSubVariant ? selection.Value.Price.CoreProductId : selection.Key,
                        EventId = selection.Value.Price.EventId,

                        FixedStartDate = this.FixedStartDate
                        // No reason to add addon or payment plan info.
                    });
                }
            }
        }

        return components;
    }

    /// <summary>
    /// Product types that go through the reservation checks in validation; tiered sub-variants are
    /// also checked whatever their type.
    /// </summary>
    private static readonly EProductType[] RESERVABLE_TYPES = new[]
{
        EProductType.None,
        EProductType.Booking,
        EProductType.Seat
    };
}
