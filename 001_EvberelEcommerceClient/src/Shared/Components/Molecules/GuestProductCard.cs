/*
 * Renders one guest's card for a product variant. The card has a header with the guest alias and a
 * close icon, a quantity line for the variant and one for each addon, an optional copy-to-all
 * button, and a questionnaire. OnInitializedAsync rebuilds PlaceholderGuest.ProductList with the
 * minimum quantity of the variant and of each addon. Each quantity editor writes back into that
 * shared list, fetching a price from IEProductApi for nonzero quantities, and then raises
 * QuantityUpdated so the parent can react. The questionnaire asks ShouldShowQuestionById, which
 * reads the same list, so the questions shown follow the current selection.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared.Components.Helpers;
using Evberel.Ecommerce.Client.Shared.Components.Organisms;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;
public class GuestProductCard : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in AdditionalContent and null until the questionnaire has
    /// rendered, so IsGuestQuestionnaireValid may only be called after the card's first render.
    /// </summary>
    private Evberel.Ecommerce.Client.Shared.Components.Organisms.ProductQuestionnaire _productQuestionnaire;
    /// <summary>
    /// Set at the end of OnInitializedAsync once ProductList holds an entry for the variant and
    /// every addon. CardContent checks it because its First lookups throw when an entry is missing.
    /// </summary>
    private bool _contentReady;

    [Inject]
    private IEProductApi _eProductApi { get; set; }
    [Inject]
    private IStringLocalizer<GuestProductCard> _localizer { get; set; }
    [Inject]
    private IEvberelModalService _modalService { get; set; }



    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The integer arguments are Blazor sequence numbers that the renderer uses to match output
        // between renders. Each must stay fixed for its position in the code and must not vary
        // with loop iterations.
        __builder.OpenComponent<Evberel.Components.Client.Card>(0);
        __builder.AddAttribute(1, "CardTitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(2, "div");
            __builder2.AddAttribute(3, "class", "d-flex justify-content-between align-items-center");
            __builder2.AddAttribute(4, "b-7j5oo7saf1");
            __builder2.OpenElement(5, "div");
            __builder2.AddAttribute(6, "class", "d-flex align-items-center");
            __builder2.AddAttribute(7, "b-7j5oo7saf1");
            __builder2.OpenElement(8, "div");
            __builder2.AddAttribute(9, "class", "guest-product-card__title-empty-image");
            __builder2.AddAttribute(10, "b-7j5oo7saf1");
            __builder2.OpenComponent<Evberel.Components.Client.Icon>(11);
            __builder2.AddAttribute(12, "Size", ((int)(14)));
            __builder2.AddAttribute(13, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>");
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(14, "\r\n                ");
            __builder2.OpenElement(15, "span");
            __builder2.AddAttribute(16, "b-7j5oo7saf1");
            __builder2.OpenElement(17, "b");
            __builder2.AddAttribute(18, "b-7j5oo7saf1");
            // The null-conditional lets the header render with an empty name when no
            // PlaceholderGuest was passed.
            __builder2.AddContent(19, PlaceholderGuest?.AliasName);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(20, "\r\n            ");
            __builder2.OpenComponent<Evberel.Components.Client.IconButton>(21);
            __builder2.AddAttribute(22, "Size", ((int)(20)));
            __builder2.AddAttribute(23, "Markup", "<path fill=\"currentColor\" d=\"M24 12a12 12 0 1 1-24 0 12 12 0 0 1 24 0ZM8.031 6.969a.751.751 0 1 0-1.062 1.062L10.939 12l-3.97 3.969a.75.75 0 1 0 1.062 1.062L12 13.061l3.969 3.97a.752.752 0 0 0 1.062-1.062L13.061 12l3.97-3.969a.753.753 0 0 0-.244-1.225.751.751 0 0 0-.818.163L12 10.939 8.031 6.97Z\"/>");
            // The close icon raises the parent's callback directly; the card itself does not clear
            // its lines.
            __builder2.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(24, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseButtonClicked));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }
        ));
        __builder.AddAttribute(25, "CardContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            if (_contentReady)
            {
                // Quantity and prices come from the shared list entry, while title and limits come
                // from Product. First throws if no entry with this VariantId exists, which
                // OnInitializedAsync prevents by adding one.
                var realProduct = PlaceholderGuest.ProductList.First(x => x.VariantId == Product.Id);
                __builder2.OpenElement(26, "div");
                __builder2.AddAttribute(27, "class", "d-flex flex-column gap-2");
                __builder2.AddAttribute(28, "b-7j5oo7saf1");
                __builder2.OpenComponent<ProductLine>(29);
                __builder2.AddAttribute(30, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Product.ProductName));
                __builder2.AddAttribute(31, "Type", ((global::Evberel.Ecommerce.Client.Shared.Components.Helpers.ProductLineType)(global::Evberel.Ecommerce.Client.Shared.Components.Helpers.ProductLineType.Integer)));
                __builder2.AddAttribute(32, "Min", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>((decimal? )((decimal)(Product.MinPurchaseLimit))));
                __builder2.AddAttribute(33, "Max", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>((decimal? )((decimal)(Product.MaxPurchaseLimit))));
                __builder2.AddAttribute(34, "Quantity", ((int)(realProduct.Quantity)));
                // Each change goes through UpdateVariantProductLine, which may open a confirmation
                // modal or call the price API before the list and the parent are updated.
                __builder2.AddAttribute<int>(35, "QuantityChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, async (q) => await UpdateVariantProductLine(q))));
                __builder2.AddAttribute(36, "UnitPrice", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(realProduct.UnitPrice));
                __builder2.AddAttribute(37, "TotalPrice", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(realProduct.TotalPrice));
                __builder2.AddAttribute(38, "TitleLabel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Product?.SubText));
                // Only the below-minimum value of this event gets handling, in QuantityExceeded.
                __builder2.AddAttribute(39, "QuantityExceeded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::Evberel.Components.Client.QuantityExceededEvent>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Evberel.Components.Client.QuantityExceededEvent>(this, QuantityExceeded)));
                __builder2.AddAttribute(40, "Compact", ((bool)(true)));
                __builder2.CloseComponent();

                if (Product != null)
                {
                    // Lines appear by DisplayOrder, then by Name. This is independent of the order
                    // in which OnInitializedAsync added entries, because each line finds its entry
                    // by AddonId.
                    foreach (var addon in Product.EProductAddonInfos.OrderBy(p => p.DisplayOrder).ThenBy(p => p.Name))
                    {
                        var realAddon = PlaceholderGuest.ProductList.First(x => x.AddonId == addon.Id);
                        __builder2.OpenComponent<ProductLine>(41);
                        __builder2.AddAttribute(42, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(addon.Name));
                        __builder2.AddAttribute(43, "Type", ((global::Evberel.Ecommerce.Client.Shared.Components.Helpers.ProductLineType)(global::Evberel.Ecommerce.Client.Shared.Components.Helpers.ProductLineType.Integer)));
                        __builder2.AddAttribute(44, "Min", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>((decimal? )((decimal)(addon.MinPurchaseLimit))));
                        __builder2.AddAttribute(45, "Max", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>((decimal? )((decimal)(addon.MaxPurchaseLimit))));
                        __builder2.AddAttribute(46, "Quantity", ((int)(realAddon.Quantity)));
                        // addon is a fresh variable each iteration, so each line's callback
                        // updates its own addon id.
                        __builder2.AddAttribute<int>(47, "QuantityChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, async (q) => await UpdateAddonProductLine(addon.Id, q))));
                        __builder2.AddAttribute(48, "UnitPrice", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(realAddon.UnitPrice));
                        __builder2.AddAttribute(49, "TotalPrice", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(realAddon.TotalPrice));
                        __builder2.AddAttribute(50, "AdditionalInfo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(addon?.Overview));
                        __builder2.AddAttribute(51, "Compact", ((bool)(true)));
                        __builder2.CloseComponent();
                    }
                }
                __builder2.CloseElement();
                if (ShowApplyConfigurationToAll)
                {
                    __builder2.OpenElement(52, "div");
                    __builder2.AddAttribute(53, "class", "d-flex flex-row-reverse pt-3");
                    __builder2.AddAttribute(54, "b-7j5oo7saf1");
                    __builder2.OpenComponent<Evberel.Components.Client.TextButton>(55);
                    // The {0} placeholder is filled with Product.Name through the localizer's
                    // format arguments.
                    __builder2.AddAttribute(56, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)((Microsoft.Extensions.Localization.IStringLocalizer)_localizer)["Copy the same selection to all {0} products", new object[] {
                Product.Name
            }]));
                    // The button only forwards to ApplyConfigurationToAll through
                    // TryApplyConfigurationToAll; the parent performs any copying.
                    __builder2.AddAttribute(57, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, TryApplyConfigurationToAll)));
                    __builder2.AddAttribute(58, "TextClass", "text-end");
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
            }
        }
        ));
        __builder.AddAttribute(59, "AdditionalContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.Organisms.ProductQuestionnaire>(60);
            __builder2.AddAttribute(61, "Questions", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.List<global::Evberel.Ecommerce.ViewModel.Shared.Models.QuestionModel>>(Questions));
            __builder2.AddAttribute<System.Collections.Generic.List<Evberel.Ecommerce.ViewModel.Shared.Models.QuestionModel>>(62, "QuestionsChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.List<Evberel.Ecommerce.ViewModel.Shared.Models.QuestionModel>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.List<Evberel.Ecommerce.ViewModel.Shared.Models.QuestionModel>>(this, QuestionsChanged)));
            __builder2.AddAttribute(63, "GuestReference", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Guid?>((global::System.Guid? )(PlaceholderGuest.GuestId)));
            // The questionnaire calls back with a question id, and the answer depends on the
            // quantities in ProductList at that moment.
            __builder2.AddAttribute(64, "ShouldShowQuestionById", (Func<System.Int32, System.Boolean>)(ShouldShowQuestionById));
            __builder2.AddComponentReferenceCapture(65, (__value) => {
                _productQuestionnaire = (global::Evberel.Ecommerce.Client.Shared.Components.Organisms.ProductQuestionnaire)__value;
            }
            );
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    ///     Sets the product we're rendering with
    /// </summary>
    [Parameter]
    [EditorRequired]
    public EProductVariantResponse Product { get; set; }
    /// <summary>
    ///     Passes instance state
    /// </summary>
    [Parameter]
    public PassesPlaceholderGuest PlaceholderGuest { get; set; }
    /// <summary>
    /// Raised both by the header icon and when the user confirms removal in
    /// OpenGuestRemovalConfirmationModal.
    /// </summary>
    [Parameter]
    public EventCallback CloseButtonClicked { get; set; }
    /// <summary>
    /// Raised after every change to ProductList, including once during initialization before the
    /// content is shown.
    /// </summary>
    [Parameter]
    public EventCallback QuantityUpdated { get; set; }
    [Parameter]
    public bool ShowApplyConfigurationToAll { get; set; }
    [Parameter]
    public EventCallback ApplyConfigurationToAll { get; set; }
    /// <summary>
    /// Sent together with Product.Id in every price request.
    /// </summary>
    [Parameter]
    public int EProductId { get; set; }
    [Parameter]
    public List<QuestionModel> Questions { get; set; }
    [Parameter]
    public EventCallback<List<QuestionModel>> QuestionsChanged { get; set; }
    /// <summary>
    /// Defaults to empty, in which case ShouldShowQuestionById returns false for every id.
    /// </summary>
    [Parameter]
    public List<ProductQuestionInfo> ProductQuestions { get; set; } = new List<ProductQuestionInfo>();


    /// <summary>
    /// Delegates validation to the captured questionnaire and passes its answers out unchanged.
    /// </summary>
    public bool IsGuestQuestionnaireValid(out List<Evberel.Ecommerce.ViewModel.Shared.Models.Checkout.GuestQuestionAnswer> guestProductAnswers)
    {
        return _productQuestionnaire.HasValidAnswers(out guestProductAnswers);
    }

    protected override Task OnInitializedAsync()
    {
        // Replaces any list the parent had set on PlaceholderGuest, so earlier selections for this
        // guest are dropped whenever the card initializes.
        PlaceholderGuest.ProductList = new();

        var baseQuantity = Product.MinPurchaseLimit;

        // The starting total is the list Price times the quantity, not a fetched price. With a
        // minimum of 2 and a Price of 30, the total shows 60 until the quantity changes and
        // GetPrice is called.
        PlaceholderGuest.ProductList.Add(new PassesPlaceholderProduct
        {
            Quantity = baseQuantity,
            TotalPrice = baseQuantity > 0 ? Product.Price * baseQuantity : 0,
            VariantId = Product.Id,
            Name = Product.Name
        });

        // Addons are added in their unsorted order. An addon with a minimum of 0 starts at
        // quantity 0 with a total of 0.
        foreach (var addon in Product.EProductAddonInfos)
        {
            var addonQuantity = addon.MinPurchaseLimit;

            PlaceholderGuest.ProductList.Add(new PassesPlaceholderProduct
            {
                Quantity = addonQuantity,
                TotalPrice = addonQuantity > 0 ? addon.Price * addonQuantity : 0,
                AddonId = addon.Id,
                Name = addon.Name
            });
        }

        // Lets the parent recompute totals from the starting quantities just placed in the list.
        QuantityUpdated.InvokeAsync();

        _contentReady = true;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets the variant's quantity and total. A drop to 0 while any addon is selected first asks
    /// for confirmation and then clears every line; other values fetch a fresh price.
    /// </summary>
    private async Task UpdateVariantProductLine(int quantity)
    {
        var variant = PlaceholderGuest.ProductList.First(x => x.IsVariant);

        // Returning on an unchanged quantity skips the API call and the extra QuantityUpdated.
        if (variant.Quantity == quantity)
        {
            return;
        }

        // Example: with addons at quantities 2 and 0, setting the variant to 0 opens the modal
        // listing only the first addon's name.
        if (quantity == 0 
            && PlaceholderGuest.ProductList.Where(x => !x.IsVariant && x.Quantity > 0) is
                { } activeAddons
            && activeAddons.Any() )
        {
            var cancelled = (await _modalService.Open(new ModalRequest(typeof(Evberel.Components.Client.ActionModal), true, false, new Dictionary<string, object>
            {
                {"Title", _localizer["Removing this product will also remove the following addons"].Value},
                {"ListContent", activeAddons.Select(x => x.Name).ToList() },
                {"TextCenter", false },
                {"ActionText", _localizer["Confirm"].Value},
            }, false))).Cancelled;
            // Cancelling leaves every line unchanged and raises no QuantityUpdated.
            if (cancelled)
            {
                return;
            }

            // Confirming zeroes the variant and all addon lines together, matching the removal the
            // modal announced.
            foreach (var item in PlaceholderGuest.ProductList)
            {
                item.TotalPrice = 0;
                item.Quantity = 0;
            }
        }
        else
        { 
            // A positive quantity stores the total returned by the API. For example, 3 sends
            // EProductId, Product.Id and 3. A zero reached without active addons sets the total to
            // 0 without a request.
            variant!.TotalPrice = quantity > 0 ? await _eProductApi.GetPrice(new EProductPriceRequest
            {
                EProductId = EProductId,
                VariantId = Product.Id,
                Quantity = quantity
            }) : 0;
            variant.Quantity = quantity;
        }
        await QuantityUpdated.InvokeAsync();
    }

    /// <summary>
    /// Sets one addon's quantity and total. Selecting an addon forces the variant to be selected
    /// too, but clearing an addon never changes the variant.
    /// </summary>
    private async Task UpdateAddonProductLine(int addonId, int quantity)
    {
        // First throws for an addon id with no list entry. Ids come from
        // Product.EProductAddonInfos, for which OnInitializedAsync adds entries.
        var addOn = PlaceholderGuest.ProductList.First(x => x.AddonId == addonId);

        if(addOn.Quantity == quantity)
            return;

        if (quantity > 0)
        {
            // If the variant is at 0, it is first raised to 1. That path fetches the variant price
            // and raises QuantityUpdated itself, so the parent is notified twice for this change.
            if (PlaceholderGuest.ProductList.First(x => x.IsVariant).Quantity < 1)
            {
                await UpdateVariantProductLine(1);
            }
        }

        var addon = Product.EProductAddonInfos.First(x => x.Id == addonId);
        var _ = addon.CoreProductId;

        // The request carries both the variant id and the addon id. A quantity of 0 sets the total
        // to 0 without calling the API.
        addOn.TotalPrice = quantity > 0 ? await _eProductApi.GetPrice(new EProductPriceRequest
        {
            EProductId =  EProductId,
            VariantId = Product.Id,
            AddOnId = addonId,
            Quantity = quantity
        }) : 0;
        addOn.Quantity = quantity;
        await QuantityUpdated.InvokeAsync();
    }

    /// <summary>
    /// Any other event value is ignored.
    /// </summary>
    private async Task QuantityExceeded(QuantityExceededEvent quantityExceededEvent)
    {
        if (quantityExceededEvent == QuantityExceededEvent.QuantityBelowMinimum)
        {
            await OpenGuestRemovalConfirmationModal();
        }
    }

    private async Task OpenGuestRemovalConfirmationModal()
    {
        // The title is formatted with Product.MinPurchaseLimit, so a minimum of 2 reads "at least
        // 2".
        var request = await _modalService.Open(new ModalRequest(typeof(ProductExplainationModal), true, true, new Dictionary<string, object>
            {
                {"Title", _localizer["You must have at least {0} of this product", Product.MinPurchaseLimit].Value},
                {"ProductName", Product.ProductName},
                {"Content", _localizer["Would you like to remove this guest?"].Value},
                {"ConfirmLabel", _localizer["Remove Guest"].Value}
            }, false));

        // Confirming removes the guest through the same callback as the close icon; cancelling
        // leaves the card as it is.
        if (!request.Cancelled)
        {
            await CloseButtonClicked.InvokeAsync();
        }
    }


    private async Task TryApplyConfigurationToAll()
    {
        await ApplyConfigurationToAll.InvokeAsync();
    }

    /// <summary>
    /// Decides whether a question is shown from the current selection. An id missing from
    /// ProductQuestions is hidden. Example: a question tied to variant 5 and addon 7, with variant
    /// 5 at quantity 0 and addon 7 at 1, is shown through the addon check.
    /// </summary>
    private bool ShouldShowQuestionById(int questionId)
    {
        var question = ProductQuestions.FirstOrDefault(q => q.QuestionId == questionId);

        if (question == null)
            return false;

        // Show if user selected one of the relevant variant(s)
        if (question.RelatedVariantIds.Any())
        {
            // Only the first variant entry with a positive quantity is compared against
            // RelatedVariantIds.
            var selectedProduct = PlaceholderGuest.ProductList.Where(p => p.VariantId != null && p.Quantity > 0).FirstOrDefault();
            if(selectedProduct != null)
            {
                if (question.RelatedVariantIds.Contains(selectedProduct.VariantId!.Value))
                    return true;
            }
        }

        // Show if user selected one of the relevant addon(s)
        if (question.RelatedAddonIds.Any())
        {
            // Any single selected addon in RelatedAddonIds is enough to show the question.
            var selectedAddons = PlaceholderGuest.ProductList.Where(p => p.AddonId != null && p.Quantity > 0);
            if (selectedAddons.Any(a => question.RelatedAddonIds.Contains(a.AddonId!.Value)))
                return true;
        }

        return false;
    }
}
