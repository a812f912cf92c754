/*
 * Holds one product's selection state on the shop page and passes itself to its child content as a
 * cascading value, so children call its handlers instead of changing that state themselves. Each
 * handler reads the current ProductSelection and builds a changed copy with a with expression.
 * Where needed it prices the copy through the product or payment-plan APIs, then hands it to
 * OnProductSelectionChanged. The component never assigns ProductSelection itself, so a change
 * takes effect only when the parent passes the new state back in. Besides the child content it
 * renders a dialog with the chosen variant's heads-up title and message.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Shared.Components.Molecules.Modals;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;
 
namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public class ProductSelectionContext : ComponentBase
{
    #region [ Fields / Props ]

    [Parameter, EditorRequired]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Treated as read-only here: every change is sent out as a new copy through
    /// OnProductSelectionChanged, and the value seen here stays the old one until the parent
    /// supplies the updated parameter.
    /// </summary>
    [Parameter, EditorRequired]
    public ProductSelectionState? ProductSelection { get; set; }

    [Parameter, EditorRequired]
    public EventCallback<ProductSelectionState> OnProductSelectionChanged { get; set; }

    /// <summary>
    /// Raised by HandleSelectVariant after the state-change callback and before the heads-up dialog
    /// is shown.
    /// </summary>
    [Parameter]
    public EventCallback OnVariantSelected { get; set; }

    [Parameter]
    public bool CanDecrementBelowMinPurchaseLimit { get; set; }

    [Inject]
    private BootstrapService _bootstrapService { get; set; } = default!;
    [Inject]
    private IStringLocalizer<ProductSelectionContext> _localizer { get; set; } = default!;
    [Inject]
    private IEvberelBannerService _bannerService { get; set; } = default!;
    [Inject]
    private IEvberelModalService _modalService { get; set; } = default!;
    [Inject]
    private IProductPaymentPlanApi _paymentPlanApi { get; set; } = default!;
    [Inject]
    private IEProductApi _eProductApi { get; set; } = default!;

    /// <summary>
    /// Drives the dialog's IsOpen attribute; it is set only by ShowVariantHud and cleared only by
    /// CloseVariantHud.
    /// </summary>
    private bool _isVariantHudOpen = false;

    /// <summary>
    /// Public so consumers of the cascaded context can reach them. Pricing requests run through
    /// PricingActivityMonitor and payment-plan lookups through PaymentPlanActivityMonitor, both via
    /// RunTask.
    /// </summary>
    public ActivityMonitor EventActivityMonitor = new();
    public ActivityMonitor PricingActivityMonitor = new();
    public ActivityMonitor PaymentPlanActivityMonitor = new();

    /// <summary>
    /// Recomputed on every read from the current variant and add-on selections, so it follows each
    /// new state the parent passes in.
    /// </summary>
    public bool ShowFixedStartDateInput => GetIsFixedStartDateRequired();
    #endregion

    #region [ Rendering ]
    /// <summary>
    /// Written by hand as a render tree, so the sequence numbers must stay fixed for each position
    /// for Blazor's diffing to match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Cascading this instance lets any descendant take the context as a cascading parameter
        // and call its handlers.
        builder.OpenComponent<CascadingValue<ProductSelectionContext>>(0);
        builder.AddAttribute(1, "Value", this);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(3, ChildContent)));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n");
        // The dialog is always in the tree; only its IsOpen value changes, and both a close
        // request and the Ok button route to CloseVariantHud.
        builder.OpenComponent<Dialog>(5);
        builder.AddAttribute(6, "IsOpen", _isVariantHudOpen);
        builder.AddAttribute(7, "OnRequestClose", EventCallback.Factory.Create(this, CloseVariantHud));
        builder.AddAttribute(8, "Header", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenComponent<Text>(9);
            headerBuilder.AddAttribute(10, "Class", "evberel-text--primary");
            headerBuilder.AddAttribute(11, "Typography", Typography.H5);
            headerBuilder.AddAttribute(12, "DisableMargin", true);
            headerBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder =>
                textBuilder.AddContent(14, ProductSelection?.Variant?.HeadsUpDisplayTitle)));
            headerBuilder.CloseComponent();
        }));
        builder.AddAttribute(15, "Body", (RenderFragment)(bodyBuilder =>
            bodyBuilder.AddContent(16, (MarkupString)ProductSelection?.Variant?.HeadsUpDisplayMessage)));
        builder.AddAttribute(17, "Actions", (RenderFragment)(actionsBuilder =>
        {
            actionsBuilder.OpenComponent<Button>(18);
            actionsBuilder.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseVariantHud));
            actionsBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(21, "Ok")));
            actionsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
    #endregion

    #region [ Public Methods ]
    /// <summary>
    /// A start date is needed when the variant asks for one without requiring a reservation, or
    /// when any add-on with a quantity above zero asks for one. For example, a reservation variant
    /// with one add-on of quantity 2 that asks for a start date returns true through the add-on
    /// check.
    /// </summary>
    public bool GetIsFixedStartDateRequired()
    {
        if (ProductSelection?.Variant == null)
        {
            return false;
        }

        if (ProductSelection.Variant.AskForStartDate && !ProductSelection.Variant.RequiresReservation)
        {
            return true;
        }

        return ProductSelection.AddOnSelections.Any(x => x.Quantity > 0 && x.AddOn.AskForStartDate);
    }

    /// <summary>
    /// Replaces the variant and rebuilds every dependent part of the selection: quantity, price,
    /// add-ons, event selections, start date and payment plan. After the state-change callback it
    /// raises OnVariantSelected and then opens the heads-up dialog if the variant has one.
    /// </summary>
    public async Task HandleSelectVariant(EProductVariantResponse variant)
    {
        if (ProductSelection != null)
        {
            var qty = GetDefaultQuantity(ProductSelection.Product.Type, variant);

            var boostrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            // Only an option value of 1 gives false; any other value, or missing bootstrap
            // settings, gives null. That value seeds every add-on selection and decides whether an
            // empty payment-plan selection is created.
            bool? paymentPlanDefaultSelection =  boostrapInfo?.PaymentPlanSettings?.PaymentPlanDefaultSelectionOption == 1 ? false : null;

            PaymentPlanSelection? paymentPlanSelection = null;
            // An empty selection (no plan yet) is created only when the variant allows payment
            // plans and the option value was 1; otherwise the payment plan stays null.
            if (variant.AvailableOnPaymentPlan && paymentPlanDefaultSelection != null)
            {
                paymentPlanSelection = new PaymentPlanSelection();
            }

            // Three pricing routes: tiered variants and variants with sub-variants read a stored
            // tier selection, and all others ask the price API. If no tier selection is stored,
            // TotalPrice stays 0 and UnitPrice stays null.
            decimal? finalUnitPriceForSingleUnit = null;
            var unitPrice = 0.0M;

            if (variant.IsTieredPriceProduct)
            {
                // Must match using the core product id, which will be the first tier on the tiered package. If the variant is tiered
                // the product is probably like a hotel product or the variant is tiered from Pmp
                if (ProductSelection.TieredPriceSelections.TryGetValue(variant.CoreProductId == 0 ? variant.Id : variant.CoreProductId, out var itemTierSelection))
                {
                    finalUnitPriceForSingleUnit = itemTierSelection!.Price.Price;
                    unitPrice = itemTierSelection!.Price.Price * qty;
                }
            }
            else if (variant.EProductSubVariantInfos.Any())
            {
                if (ProductSelection.TieredPriceSelections.TryGetValue(variant.Id, out var itemTierSelection))
                {
                    finalUnitPriceForSingleUnit = itemTierSelection!.Price.Price;
                    unitPrice = itemTierSelection!.Price.Price * qty;
                }
            }
            else if (ProductSelection is not null)
            {
                // For package products qty is 0 here, so the price request is sent with Quantity
                // 0.
                unitPrice = await PricingActivityMonitor.RunTask(_eProductApi.GetPrice(new EProductPriceRequest
                {
                    EProductId = ProductSelection.Product.Id,
                    VariantId = variant.Id,
                    Quantity = qty
                }));
            }

            // Event selections are reset to an empty dictionary and add-on selections are rebuilt
            // from the new variant's add-ons, so choices made under the previous variant are
            // dropped.
            await OnProductSelectionChanged.InvokeAsync(ProductSelection with
            {
                Variant = variant,
                Quantity = qty,
                TotalPrice = unitPrice,
                UnitPrice = finalUnitPriceForSingleUnit,
                EventSelections = new Dictionary<int, EventSelection>(),
                AddOnSelections = variant.EProductAddonInfos.Select(x =>
                    new AddOnSelection(x, paymentPlanDefaultSelection)).ToList(),
                FixedStartDate = ProductHandlerHelper.GetInitialStartDate(variant),
                PaymentPlanSelection = paymentPlanSelection
            });

            await OnVariantSelected.InvokeAsync();

            ShowVariantHud();
        }
    }

    /// <summary>
    /// Reprices one add-on through the API for its own quantity and puts it back with the new
    /// total. The old entry with the same add-on id is removed first, so the updated entry ends up
    /// last in the list.
    /// </summary>
    public async Task HandleAddOnSelectionChange(AddOnSelection addOnSelection)
    {
        if (ProductSelection != null && ProductSelection?.Variant != null)
        {
            var newAddOnSelections = ProductSelection.AddOnSelections
                .Where(x => !(x.AddOn.Id == addOnSelection.AddOn.Id))
                .ToList();

            var request = new EProductPriceRequest
            {
                EProductId = ProductSelection.Product.Id,
                VariantId = ProductSelection.Variant.Id,
                Quantity = addOnSelection.Quantity,
                AddOnId = addOnSelection.AddOn.Id
            };

            var totalPrice = await PricingActivityMonitor.RunTask(_eProductApi.GetPrice(request));
            newAddOnSelections.Add(addOnSelection with
            {
                TotalPrice = totalPrice
            });

            await OnProductSelectionChanged.InvokeAsync(ProductSelection with { AddOnSelections = newAddOnSelections });
        }
    }

    /// <summary>
    /// Reprices the main line for a new quantity. If a payment plan is chosen, it fetches that plan
    /// again for the new line amount and shows it in a read-only modal before the new state is
    /// sent.
    /// </summary>
    public async Task HandleUpdateProductQuantity(int quantity)
    {
        if (ProductSelection?.Variant != null)
        {
            decimal? finalUnitPriceForSingleUnit = null;
            decimal? totalPrice = null;
            if (ProductSelection.Variant.IsTieredPriceProduct)
            {
                if (ProductSelection.TieredPriceSelections.TryGetValue(ProductSelection.Variant.CoreProductId == 0 ? ProductSelection.Variant.Id : ProductSelection.Variant.CoreProductId, out var itemTierSelection))
                {
                    finalUnitPriceForSingleUnit = itemTierSelection!.Price.Price;
                    totalPrice = itemTierSelection!.Price.Price * quantity;
                }
            }
            else if (ProductSelection.Variant.EProductSubVariantInfos.Any())
            {
                if (ProductSelection.TieredPriceSelections.TryGetValue(ProductSelection.Variant.Id, out var itemTierSelection))
                {
                    finalUnitPriceForSingleUnit = itemTierSelection!.Price.Price;
                    totalPrice = itemTierSelection!.Price.Price * quantity;
                }
            }

            // The API is called only when neither tier branch found a stored selection, which
            // includes every variant that is neither tiered nor has sub-variants.
            totalPrice ??= await PricingActivityMonitor.RunTask(_eProductApi.GetPrice(new EProductPriceRequest
            {
                EProductId = ProductSelection.Product.Id,
                VariantId = ProductSelection.Variant.Id,
                Quantity = quantity
            }));

            PaymentPlanResponse? selectedPaymentPlan = null;
            // Only a selection that already holds a plan is re-fetched; an empty selection or none
            // at all is carried over unchanged.
            if (ProductSelection.PaymentPlanSelection?.PaymentPlan != null)
            {
                var paymentPlansResponse = await PaymentPlanActivityMonitor.RunTask(_paymentPlanApi.GetProductPaymentPlan(new ProductPaymentPlanRequest
                {
                    ProductId = ProductSelection.Product.Id,
                    VariantId = ProductSelection.Variant.Id,
                    PaymentPlanId = ProductSelection.PaymentPlanSelection.PaymentPlan.PaymentPlanId,
                    LineAmount = totalPrice.Value,
                    Quantity = quantity
                }));

                if (paymentPlansResponse?.Success == true)
                {
                    selectedPaymentPlan = paymentPlansResponse.Result;

                    var modalRequest = new ModalRequest(
                        typeof(PaymentPlanModal),
                        false,
                        false,
                        new Dictionary<string, object?>
                        {
                            { "Title", _localizer["Payment plan has been adjusted"].Value },
                            { "SelectedPaymentPlan", paymentPlansResponse.Result },
                            { "ReadOnly", true }
                        },
                        false
                    );

                    // Awaited, so the state change below is sent only after the user closes the
                    // adjusted-plan modal.
                    _ = await _modalService.Open(modalRequest);
                }
            }

            // If the plan lookup failed, the earlier payment-plan selection is kept as it was. On
            // success it is replaced by a new selection holding only the returned plan.
            await PricingActivityMonitor.RunTask(OnProductSelectionChanged.InvokeAsync(ProductSelection with
            {
                Quantity = quantity,
                TotalPrice = totalPrice.Value,
                UnitPrice = finalUnitPriceForSingleUnit,
                PaymentPlanSelection = selectedPaymentPlan == null
                    ? ProductSelection.PaymentPlanSelection
                    : new PaymentPlanSelection
                    {
                        PaymentPlan = selectedPaymentPlan
                    }
            }));
        }
    }

    /// <summary>
    /// Passes the arguments straight into a plans request; the response may be null, and callers
    /// check that.
    /// </summary>
    public async Task<Response<List<PaymentPlanResponse>>?> GetPaymentPlans(int productId, int variantId, decimal lineAmount, int quantity, int? addonId = null)
    {
        var response = await _paymentPlanApi.GetProductPaymentPlans(new ProductPaymentPlansRequest
        {
            ProductId = productId,
            VariantId = variantId,
            LineAmount = lineAmount,
            Quantity = quantity,
            AddonId = addonId
        });
        return response;
    }

    /// <summary>
    /// Handles three inputs. Null removes the payment-plan selection entirely. False stores a
    /// selection with no plan. True fetches plans for the current total and quantity and lets the
    /// user pick one in a modal.
    /// </summary>
    public async Task HandleSelectPaymentPlan(bool? selected)
    {
        if (ProductSelection?.Variant != null)
        {
            if (selected.HasValue == false)
            {
                await OnProductSelectionChanged.InvokeAsync(ProductSelection with
                {
                    PaymentPlanSelection = null
                });

                return;
            }

            if (selected.Value == true)
            {
                var paymentPlansResponse = await PaymentPlanActivityMonitor.RunTask(GetPaymentPlans(
                    ProductSelection.Product.Id,
                    ProductSelection.Variant.Id,
                    ProductSelection.TotalPrice,
                    ProductSelection.Quantity));

                if (paymentPlansResponse is not null && paymentPlansResponse.Success)
                {
                    var paymentPlanConfirmation = await GetPaymentPlanConfirmation(ProductSelection.Product.Name, paymentPlansResponse.Result!);
                    // Any modal result that is not a PaymentPlanResponse, such as the modal
                    // closing without a choice, falls through to the empty selection below.
                    if (paymentPlanConfirmation.Result is PaymentPlanResponse selectedPaymentPlan)
                    {
                        await OnProductSelectionChanged.InvokeAsync(ProductSelection with
                        {
                            PaymentPlanSelection = new PaymentPlanSelection()
                            {
                                PaymentPlan = selectedPaymentPlan,
                            }
                        });

                        return;
                    }
                }
                else
                {
                    // A failed or null response shows a banner and reloads the product, then still
                    // falls through to store a selection with no plan.
                    _bannerService.Open(new BannerRequest(_localizer["Payment plan is no longer valid for this product."], BannerVariant.Primary, 5000));

                    await ReloadProduct();
                }
            }

            await OnProductSelectionChanged.InvokeAsync(ProductSelection with
            {
                PaymentPlanSelection = new PaymentPlanSelection
                {
                    PaymentPlan = null,
                }
            });
        }
    }

    /// <summary>
    /// Works like HandleSelectPaymentPlan but for one add-on, priced by that add-on's own total and
    /// quantity and sent with its id. The updated add-on entry is moved to the end of the list.
    /// </summary>
    public async Task HandleSelectAddonPaymentPlan(EProductAddonResponse addon, bool selected)
    {
        if (ProductSelection?.Variant != null)
        {
            var addonSelection = ProductSelection.AddOnSelections.FirstOrDefault(x => x.AddOn.Id == addon.Id);
            // An add-on that is not among the current selections is ignored, and no state change
            // is sent.
            if (addonSelection is null)
                return;

            var except = ProductSelection.AddOnSelections.Where(x => !(x.AddOn.Id == addon.Id)).ToList();
            if (selected)
            {
                var paymentPlansResponse = await GetPaymentPlans(
                    ProductSelection.Product.Id,
                    ProductSelection.Variant.Id,
                    addonSelection.TotalPrice,
                    addonSelection.Quantity,
                    addon.Id);

                // Here failure means a null response or a null result; the Success flag is not
                // read.
                if (paymentPlansResponse?.Result != null)
                {
                    var paymentPlanConfirmation = await GetPaymentPlanConfirmation(addon.Name, paymentPlansResponse.Result);
                    if (paymentPlanConfirmation.Result is PaymentPlanResponse selectedPaymentPlan)
                    {
                        except.Add(addonSelection with
                        {
                            PaymentPlanSelection = new PaymentPlanSelection
                            {
                                PaymentPlan = selectedPaymentPlan,
                            }
                        });

                        await OnProductSelectionChanged.InvokeAsync(ProductSelection with { AddOnSelections = except });

                        return;
                    }
                }
                else
                {
                    _bannerService.Open(new BannerRequest(_localizer["Payment plan is no longer valid for this product."], BannerVariant.Primary, 5000));

                    await ReloadProduct();
                }
            }

            except.Add(addonSelection with
            {
                PaymentPlanSelection = new PaymentPlanSelection
                {
                    PaymentPlan = null,
                }
            });

            await OnProductSelectionChanged.InvokeAsync(ProductSelection with { AddOnSelections = except });
        }
    }

    /// <summary>
    /// Opens the payment-plan chooser with a localized title that includes the product or add-on
    /// name. Callers treat its Result as the chosen plan only when it is a PaymentPlanResponse.
    /// </summary>
    private async Task<ModalResult> GetPaymentPlanConfirmation(string productName, IEnumerable<PaymentPlanResponse> paymentPlans)
    {
        return await _modalService.Open(new ModalRequest(
                typeof(PaymentPlanModal),
                false,
                false,
                new Dictionary<string, object?>
                {
                    { "Title", _localizer["Use payment plan to pay for {0}", productName].Value },
                    { "PaymentPlans", paymentPlans },
                },
                false));
    }
    /// <summary>
    /// Fetches the product again by id and sends a copy with the new product. If the fetch is
    /// unsuccessful, nothing is sent and the old product stays in place.
    /// </summary>
    public async Task ReloadProduct()
    {
        if (ProductSelection != null)
        {
            var eproduct = await _eProductApi.GetEProductById(ProductSelection.Product.Id);
            if (eproduct.Success)
            {
                await OnProductSelectionChanged.InvokeAsync(ProductSelection with { Product = eproduct.Result });
            }
        }
    }
    /// <summary>
    /// Falls back to the current local time when no variant is selected.
    /// </summary>
    public DateTime GetDefaultStartDate()
    {
        if (ProductSelection?.Variant != null)
        {
            return ProductHandlerHelper.GetInitialStartDate(ProductSelection.Variant);
        }
        return DateTime.Now;
    }

    public DateTime GetDefaultEndDate()
    {
        // Fallback used only without a variant: 365 × 18 = 6570 days after the current local time.
        var oneMonthFromNow = DateTime.Now.Add(TimeSpan.FromDays(365 * 18));
        if (ProductSelection?.Variant != null)
        {
            return ProductHandlerHelper.GetEndDate(ProductSelection.Variant);
        }
        return oneMonthFromNow;
    }

    /// <summary>
    /// A null date is ignored, so clearing the input leaves the previously stored date in place.
    /// </summary>
    public async Task HandleFixedStartDateChanged(DateTime? fixedStartDate)
    {
        if (ProductSelection != null && fixedStartDate.HasValue)
        {
            await OnProductSelectionChanged.InvokeAsync(ProductSelection with { FixedStartDate = fixedStartDate.Value });
        }
    }

    public async Task HandleEventSelected(EventSelection eventSelection)
    {
        if (ProductSelection != null)
        {
            // The dictionary is copied so the previous state's dictionary is not changed. The new
            // entry goes under the selection's CoreProductId.
            var eventSelections = new Dictionary<int, EventSelection>(ProductSelection.EventSelections);
            eventSelections.AddOrReplace(eventSelection.CoreProductId, eventSelection);

            await OnProductSelectionChanged.InvokeAsync(ProductSelection with { EventSelections = eventSelections });
        }
    }


    public async Task HandleTieredPriceSelected(TieredPriceSelection tieredPriceSelection)
    {
        // Tiered price selections are a variant of the product that bridges the gap between the product API and the 
        // variant API. Bridges a price update to the variant without having to call the price endpoint.
        if (ProductSelection?.Variant != null)
        {
            var tieredPriceSelections = new Dictionary<int, TieredPriceSelection>(ProductSelection.TieredPriceSelections);

            // This key rule has to match the lookups in HandleSelectVariant and
            // HandleUpdateProductQuantity. For example, a variant with Id 42 and CoreProductId 0
            // is stored under 42, while one with CoreProductId 7 is stored under 7.
            if (ProductSelection.Variant.CoreProductId == 0)
            {
                tieredPriceSelections.AddOrReplace(ProductSelection.Variant.Id, tieredPriceSelection);
            }
            else
            {
                tieredPriceSelections.AddOrReplace(ProductSelection.Variant.CoreProductId, tieredPriceSelection);
            }

            await OnProductSelectionChanged.InvokeAsync(
                ProductSelection with
                {
                    TieredPriceSelections = tieredPriceSelections,
                    // Priced for the quantity already chosen, as HandleUpdateProductQuantity does.
                    TotalPrice = tieredPriceSelection.Price.Price * ProductSelection.Quantity,
                    UnitPrice = tieredPriceSelection.Price.Price,
                    TieredPriceSearchRequest = tieredPriceSelection.TieredPriceSearchRequest
                }
            );
        }
    }

    /// <summary>
    /// Empties the stored tiers and sets TotalPrice to 0. Later quantity updates for variants
    /// without a matching tier then go to the price API.
    /// </summary>
    public async Task ClearTieredPriceSelections()
    {
        if (ProductSelection?.Variant != null)
        {
            await OnProductSelectionChanged.InvokeAsync(
                ProductSelection with
                {
                    TieredPriceSelections = new Dictionary<int, TieredPriceSelection>(),
                    TotalPrice = 0.0M,
                    TieredPriceSearchRequest = null
                }
            );
        }
    }

    public async Task HandleEventSeriesSelected(EventSeriesResponse eventSeries)
    {
        if (ProductSelection != null)
        {
            await OnProductSelectionChanged.InvokeAsync(ProductSelection with { EventSeriesSelection = eventSeries });
        }
    }

    public async Task HandleRentalPackageChanged(int? rentalPackageId)
    {
        if (ProductSelection != null)
        {
            await OnProductSelectionChanged.InvokeAsync(ProductSelection with { SelectedRentalPackageId = rentalPackageId });
        }
    }

    /// <summary>
    /// Opens the dialog only when a variant is selected and that variant has a heads-up display.
    /// StateHasChanged is needed because the call may come from outside this component's own event
    /// handling.
    /// </summary>
    public void ShowVariantHud()
    {
        if (ProductSelection?.Variant == null)
            return;

        if (!ProductSelection.Variant.HasHud)
            return;

        _isVariantHudOpen = true;
        StateHasChanged();
    }

    public void CloseVariantHud()
    {
        _isVariantHudOpen = false;
        StateHasChanged();
    }

    /// <summary>
    /// Sends a copy with IsCollapsed flipped; the value shown here only changes once the parent
    /// passes the new state back.
    /// </summary>
    public async Task ToggleCollapsed()
    {
        if (ProductSelection != null)
        {
            await OnProductSelectionChanged.InvokeAsync(ProductSelection with { IsCollapsed = !ProductSelection.IsCollapsed });
        }
    }

    /// <summary>
    /// Defaults to the selected variant. It returns true when the variant requires a reservation,
    /// or when any of its component products allows one, and false when there is no variant.
    /// </summary>
    public bool IsReservationProduct(EProductVariantResponse? variant = null)
    {
        variant ??= ProductSelection?.Variant;
        if (variant != null)
        {
            if (!variant.RequiresReservation)
            {
                return variant.ComponentProducts.Any(x => x.AllowReservation);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reservation variants are limited to 1 unless the current product is a package. When
    /// ProductSelection is null, the type check is not Package, so a reservation variant passed in
    /// still gets 1. With no variant at all the result is 0.
    /// </summary>
    public int GetMinPurchaseLimit(EProductVariantResponse? variant = null)
    {
        variant ??= ProductSelection?.Variant;

        if (variant is not null && IsReservationProduct(variant))
        {
            if (ProductSelection?.Product.Type is not EProductType.Package)
            {
                return 1;
            }
        }

        return variant?.MinPurchaseLimit ?? 0;
    }
    /// <summary>
    /// Mirrors GetMinPurchaseLimit: 1 for reservation variants outside packages, otherwise the
    /// variant's MaxPurchaseLimit, or 0 without a variant.
    /// </summary>
    public int GetMaxPurchaseLimit(EProductVariantResponse? variant = null)
    {
        variant ??= ProductSelection?.Variant;

        if (variant is not null && IsReservationProduct(variant))
        {
            if (ProductSelection?.Product.Type is not EProductType.Package)
            {
                return 1;
            }
        }

        return variant?.MaxPurchaseLimit ?? 0;
    }
    /// <summary>
    /// The checks run in order: packages start at 0, reservation variants at 1, and minimum limits
    /// of 1 or less (including 0) at 1. Otherwise the minimum is used, so a limit of 4 gives 4.
    /// </summary>
    public int GetDefaultQuantity(EProductType productType, EProductVariantResponse variant)
    {
        if (productType == EProductType.Package)
        {
            return 0;
        }

        if (IsReservationProduct(variant))
        {
            return 1;
        }
        if (variant.MinPurchaseLimit <= 1)
        {
            return 1;
        }
        return variant.MinPurchaseLimit;
    }
    #endregion
}
