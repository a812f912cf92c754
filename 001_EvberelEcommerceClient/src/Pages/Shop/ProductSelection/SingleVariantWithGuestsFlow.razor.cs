/*
 * A Blazor component that builds, in code rather than markup, a four-step purchase flow for one
 * product with a product selection for each guest. Step 1 picks a variant inside a
 * ProductSelectionContext that wraps the default selection. Steps 2 to 4 render only once that
 * selection has a variant. Child components report changes through callbacks that replace the
 * default selection or the guest list and re-render. The add-to-cart button sends all guest
 * selections with a positive quantity in one basket request, clearing the guests on success or
 * attaching errors and opening an error banner on failure.
 */
using Evberel.Components.Client;
using Evberel.Components.Client.Helpers;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public class SingleVariantWithGuestsFlow : ComponentBase
{
    /// <summary>
    /// Markdown shown as help text on the step 3 heading, read once from bootstrap settings at
    /// initialization.
    /// </summary>
    private string _helpText;
    /// <summary>
    /// May be null, so every heading lookup falls back to an empty key.
    /// </summary>
    private ProductOverviewSettings _settings;
    /// <summary>
    /// Replaced wholesale by the GuestManager callback and cleared after a successful add. While it
    /// is empty the add button stays disabled.
    /// </summary>
    private List<GuestProductSelectionState> _guestProductSelections { get; set; } = new();
    /// <summary>
    /// Wraps the basket submission; its IsLoading flag switches the button label.
    /// </summary>
    private ActivityMonitor _activityMonitor = new();
    private object _stateChangeMutex = new();
    /// <summary>
    /// True while AddToBasket runs, so the button is disabled against a second submission.
    /// </summary>
    private bool _isAddingToBasket;
    /// <summary>
    /// Captured reference to the step 2 FlowStep, used as the scroll target after a variant is
    /// picked.
    /// </summary>
    private FlowStep _step2Ref;

    [Inject] private DOMUtils _domUtils { get; set; }
    [Inject] private IBootstrapState _bootstrapState { get; set; }
    [Inject] private BasketService _basketService { get; set; }
    [Inject] private IStringLocalizer<SingleVariantWithGuestsFlow> _localizer { get; set; }
    [Inject] private IEProductApi _eProductApi { get; set; }
    [Inject] private IProductPaymentPlanApi _productPaymentPlanApi { get; set; }
    [Inject] private IEvberelBannerService _evberelBannerService { get; set; }
    [Inject] private IEvberelModalService _evberelModalService { get; set; }

    [Parameter, EditorRequired] public EProductResponse Product { get; set; }
    [Parameter] public EventCallback OnAddToBasketComplete { get; set; }
    
    /// <summary>
    /// Null until OnParametersSetAsync sees a Product; while null the Flow renders empty.
    /// </summary>
    private ProductSelectionState _defaultProductSelection { get; set; }

    /// <summary>
    /// Sequence numbers are literal constants so Blazor's diff can match frames between renders;
    /// new frames need new unique literals.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Flow>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(flowContent =>
        {
            if (_defaultProductSelection == null)
            {
                return;
            }

            // ProductVariantSelector and ProductSelector get no selection attributes here. They
            // sit inside this context, which holds the default selection and its change and
            // variant callbacks.
            flowContent.OpenComponent<ProductSelectionContext>(2);
            flowContent.AddAttribute(3, "ProductSelection", _defaultProductSelection);
            flowContent.AddAttribute(4, "OnProductSelectionChanged", EventCallback.Factory.Create<ProductSelectionState>(this, HandleDefaultProductSelectionChange));
            flowContent.AddAttribute(5, "OnVariantSelected", EventCallback.Factory.Create(this, HandleVariantSelected));
            flowContent.AddAttribute(6, "ChildContent", (RenderFragment)(contextContent =>
            {
                contextContent.OpenComponent<FlowStep>(7);
                contextContent.AddAttribute(8, "ChildContent", (RenderFragment)(stepContent =>
                {
                    stepContent.OpenComponent<FlowStepHeading>(9);
                    stepContent.AddAttribute(10, "StepNumber", 1);
                    // Settings values serve as localizer keys, so the heading shows the localized
                    // form of the configured text.
                    stepContent.AddAttribute(11, "Title", (string)_localizer[_settings?.SelectProductTypeStepTitle ?? string.Empty]);
                    stepContent.AddAttribute(12, "Subtext", (string)_localizer[_settings?.SelectProductTypeStepSubtext ?? string.Empty]);
                    stepContent.CloseComponent();
                    stepContent.OpenComponent<ProductVariantSelector>(14);
                    stepContent.CloseComponent();
                }));
                contextContent.CloseComponent();

                // Step 2 appears only after step 1 has set a variant on the default selection.
                if (_defaultProductSelection.Variant != null)
                {
                    contextContent.OpenComponent<FlowStep>(15);
                    contextContent.AddAttribute(16, "ChildContent", (RenderFragment)(stepContent =>
                    {
                        stepContent.OpenComponent<FlowStepHeading>(17);
                        stepContent.AddAttribute(18, "StepNumber", 2);
                        stepContent.AddAttribute(19, "Title", (string)_localizer[_settings?.SelectOptionsAndAddonsStepTitle ?? string.Empty]);
                        stepContent.AddAttribute(20, "Subtext", (string)_localizer[_settings?.SelectOptionsAndAddonsStepSubtext ?? string.Empty]);
                        stepContent.CloseComponent();
                        stepContent.OpenComponent<ProductSelector>(22);
                        stepContent.AddAttribute(23, "ShowPerPerson", true);
                        stepContent.AddAttribute(24, "ShowMinMaxInProductLine", true);
                        stepContent.CloseComponent();
                    }));
                    contextContent.AddComponentReferenceCapture(25, value => _step2Ref = (FlowStep)value);
                    contextContent.CloseComponent();
                }
            }));
            flowContent.CloseComponent();

            // Steps 3 and 4 are siblings of the context, not children, so GuestManager gets the
            // default selection and guest list as explicit attributes.
            if (_defaultProductSelection?.Variant != null)
            {
                flowContent.OpenComponent<FlowStep>(26);
                flowContent.AddAttribute(27, "ChildContent", (RenderFragment)(stepContent =>
                {
                    stepContent.OpenComponent<FlowStepHeading>(28);
                    stepContent.AddAttribute(29, "StepNumber", 3);
                    stepContent.AddAttribute(30, "Title", (string)_localizer[_settings?.SelectGuestsStepTitle ?? string.Empty]);
                    stepContent.AddAttribute(31, "Subtext", (string)_localizer[_settings?.SelectGuestsStepSubtext ?? string.Empty]);
                    stepContent.AddAttribute(32, "HelpText", _helpText);
                    stepContent.CloseComponent();
                    stepContent.OpenComponent<GuestManager>(34);
                    stepContent.AddAttribute(35, "DefaultProductSelection", _defaultProductSelection);
                    stepContent.AddAttribute(36, "GuestProductSelections", (IEnumerable<GuestProductSelectionState>)_guestProductSelections);
                    // GuestManager hands back a new sequence, which replaces the current guest
                    // list.
                    stepContent.AddAttribute(37, "OnGuestProductSelectionsChanged", EventCallback.Factory.Create<IEnumerable<GuestProductSelectionState>>(this, HandleGuestProductSelectionsChange));
                    stepContent.CloseComponent();
                }));
                flowContent.CloseComponent();

                flowContent.OpenComponent<FlowStep>(39);
                flowContent.AddAttribute(40, "ChildContent", (RenderFragment)(stepContent =>
                {
                    stepContent.OpenComponent<FlowStepHeading>(41);
                    stepContent.AddAttribute(42, "StepNumber", 4);
                    stepContent.AddAttribute(43, "Title", (string)_localizer[_settings?.AddToCartStepTitle ?? string.Empty]);
                    stepContent.AddAttribute(44, "Subtext", (string)_localizer[_settings?.AddToCartStepSubtext ?? string.Empty]);
                    stepContent.CloseComponent();

                    // Disabled with zero guests, if any guest selection fails
                    // IsValidForSubmission, or during submission. The check covers all guests,
                    // including zero-quantity ones that submission itself skips. Example: two
                    // guests, one invalid, gives disabled.
                    var disabled = _guestProductSelections.Count == 0
                        || !_guestProductSelections.All(x => x.ProductSelection.IsValidForSubmission())
                        || _isAddingToBasket;

                    stepContent.OpenComponent<Evberel.Components.Client.Button>(46);
                    stepContent.AddAttribute(47, "Disabled", disabled);
                    stepContent.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddToBasket));
                    stepContent.AddAttribute(49, "ChildContent", (RenderFragment)(buttonContent =>
                    {
                        // Shows the loading text while the activity monitor reports a running
                        // task.
                        buttonContent.AddContent(50, (string)(_activityMonitor.IsLoading ? _localizer["Loading..."] : _localizer["Add To Cart"]));
                    }));
                    stepContent.CloseComponent();
                }));
                flowContent.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Both values come from the same settings object and are not refreshed if bootstrap state
        // changes later.
        _helpText = _bootstrapState.Bootstrap.GetItem().ProductOverviewSettings?.HelpMarkdown;
        _settings = _bootstrapState?.Bootstrap.GetItem().ProductOverviewSettings;
        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // A null Product leaves any existing selection untouched.
        if (Product != null)
        {
            // The selection is rebuilt only when the product Id changes. Re-renders with the same
            // product keep the user's choices, while a different product resets them.
            if (_defaultProductSelection == null || _defaultProductSelection.Product.Id != Product.Id)
            {
                _defaultProductSelection = new(Product);
            }
        }
    }

    /// <summary>
    /// Runs only when step 2 has rendered and exposes its container. It scrolls there with an
    /// offset of -80, then collapses each guest selection whose variant differs from the default
    /// one. Example: default variant A, guests on A and B, so only B is collapsed.
    /// </summary>
    public async Task HandleVariantSelected()
    {
        if (_step2Ref?.ContainerRef != null)
        {
            await _domUtils.ScrollToElement(_step2Ref.ContainerRef, -80);

            foreach(var guestSelection in _guestProductSelections)
            {
                guestSelection.ProductSelection.IsCollapsed = guestSelection.ProductSelection?.Variant?.Id != _defaultProductSelection?.Variant?.Id;
            }
        }
    }

    public async Task HandleDefaultProductSelectionChange(ProductSelectionState productSelection)
    {
        // Assignment and re-render happen together under the lock; neither handler awaits, so both
        // complete synchronously.
        lock (_stateChangeMutex)
        {
            _defaultProductSelection = productSelection;
            StateHasChanged();
        }
    }

    public async Task HandleGuestProductSelectionsChange(IEnumerable<GuestProductSelectionState> guestProductSelections)
    {
        lock (_stateChangeMutex)
        {
            // ToList copies the incoming sequence, so later enumeration does not depend on the
            // caller's source.
            _guestProductSelections = guestProductSelections.ToList();
            StateHasChanged();
        }
    }

    public async Task AddToBasket()
    {
        // The flag is already set when the component re-renders at the first await, so the button
        // shows as disabled during submission.
        _isAddingToBasket = true;
        await _activityMonitor.RunTask(AddAllGuestSelectionsToBasket());
        StateHasChanged();
        // Reset after the explicit render; the button re-enables on the render that follows the
        // handler's completion.
        _isAddingToBasket = false;
    }

    private async Task AddAllGuestSelectionsToBasket()
    {
        // Only process guest selections with a quantity greater than zero
        var guestProductSelections = _guestProductSelections.Where(x => x.ProductSelection.Quantity > 0).OrderBy(x => x.GuestIndex);

        // All returns true on an empty sequence, so with no positive-quantity guests a request
        // with no items is still sent.
        if (guestProductSelections.All(g => g.ProductSelection.IsValidForSubmission()))
        {
            // Select is lazy: ClearPostAddToBasketErrors runs for each selection only when ToList
            // materializes the requests.
            var requests = guestProductSelections.Select(g =>
            {
                g.ProductSelection.ClearPostAddToBasketErrors();
                return g.ToGenericRequest();
            });

            // One request carries every submitted guest plus the default selection's tiered price
            // search request.
            var success = await _basketService.AddProducts(new GenericBasketRequest()
            {
                GenericRequests = requests.ToList(),
                TieredPriceSearchRequest = _defaultProductSelection.TieredPriceSearchRequest
            });

            if (success.Succeeded)
            {
                // Clears the list in place, so the button becomes disabled and GuestManager
                // receives the emptied list on the next render.
                _guestProductSelections.Clear();
                await OnAddToBasketComplete.InvokeAsync();
                _basketService.OnAddedToCart(true);
            }
            else
            {
                // Each submitted selection is given the whole failed result to assign its post-add
                // errors.
                foreach (var productSelection in guestProductSelections)
                {
                    productSelection.ProductSelection.AssignPostAddToBasketErrors(success);
                }

                // The failure reason is used as a localizer key for the banner text.
                _evberelBannerService.Open(_localizer[success.Reason], BannerVariant.Error);
                _basketService.OnAddedToCart(false);
                return;
            }
        }
        else
        {
            // Collects the validation messages of all submitted selections, localizes each and
            // joins them with ", ". Example: messages X and Y give "X, Y" in localized form.
            var errors = guestProductSelections.SelectMany(g => g.ProductSelection.GetValidationErrors());
            _evberelBannerService.Open(string.Join(", ", errors.Select(x => _localizer[x])), BannerVariant.Error);
        }
    }
}
