/*
 * Renders an authorized account page for one order, picked by the locator in the route. When the
 * component runs with an in-process JavaScript runtime, it loads the order through the account
 * order API and wraps that call in an activity monitor. Otherwise it only marks the monitor as
 * loading. The render tree shows a localized title and an order heading, plus an installments link
 * once a loaded order has payment plans. An activity status view fed by the same monitor shows a
 * loader first, then the order's header, products, optional pricing summary, payment details and
 * payment plans.
 */
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Client;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Account
{
  /// <summary>
  /// Order Details Page
  /// </summary>
  [Authorize]
  [Layout(typeof(AccountLayout))]
  [Route("/account/overview/orders/{Locator}")]
  public class OrderDetails : ComponentBase
  {
    /// <summary>
    /// Filled from the route segment and used twice: in the heading text and as the key passed to
    /// GetOrder.
    /// </summary>
    [Parameter]
    public string Locator { get; set; }

    #region Injects
    [Inject]
    private IStringLocalizer<OrderDetails> _localizer { get; set; }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }

    [Inject]
    private IAccountOrderApi _accountOrderApi { get; set; }

    #endregion

    /// <summary>
    /// Shared by OnInitializedAsync, which sets its state, and the ActivityStatusView, which reads
    /// that state to choose between the Initializing and Loaded fragments.
    /// </summary>
    private readonly ActivityMonitor _orderMonitor = new();

    /// <summary>
    /// Stays null until the fetch finishes, so every render path that reads it checks for null
    /// first.
    /// </summary>
    private OrderInfo _order = null;

    /// <summary>
    /// Blazor's diffing needs each sequence number to stay constant for its place in the code, so a
    /// new element needs a new number rather than a renumbering of the ones after it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<EvberelTitle>(0);
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
      {
        titleBuilder.AddContent(2, _localizer["Order Details"]);
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(3, "\r\n\r\n");

      builder.OpenElement(4, "div");
      builder.AddAttribute(5, "class", "py-4");
      builder.OpenElement(6, "div");
      builder.AddAttribute(7, "class", "container d-flex flex-column");

      builder.OpenElement(8, "div");
      builder.AddAttribute(9, "class", "d-flex flex-column flex-md-row gap-3 justify-content-between align-items-center mb-4 mb-md-2");
      builder.OpenComponent<Text>(10);
      builder.AddAttribute(11, "DisableMargin", true);
      builder.AddAttribute(12, "Typography", Typography.H3);
      builder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder =>
      {
        textBuilder.AddContent(14, _localizer["Order {0}", Locator]);
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(15, "\r\n            ");
      builder.OpenElement(16, "div");
      // Before the order arrives, or when it has no payment plans, the wrapping div is rendered
      // empty so the heading row keeps its layout.
      if (_order != null && _order.HasPaymentPlans)
      {
        builder.OpenComponent<Button>(17);
        builder.AddAttribute(18, "Size", ButtonSize.Small);
        builder.AddAttribute(19, "Href", "/account/payments/paymentplans");
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
          buttonBuilder.AddContent(21, _localizer["Installments"]);
        }));
        builder.CloseComponent();
      }
      builder.CloseElement();
      builder.CloseElement();
      builder.AddMarkupContent(22, "\r\n        \r\n        ");

      builder.OpenComponent<ActivityStatusView>(23);
      builder.AddAttribute(24, "Monitor", (IStateMonitor)_orderMonitor);
      builder.AddAttribute(25, "SuppressReloadingState", true);
      builder.AddAttribute(26, "Initializing", (RenderFragment)(initBuilder =>
      {
        initBuilder.OpenComponent<Loader>(27);
        initBuilder.AddAttribute(28, "Message", (string)_localizer["Loading your order, please wait."]);
        initBuilder.CloseComponent();
      }));
      builder.AddAttribute(29, "Loaded", (RenderFragment)(loadedBuilder =>
      {
        // The Loaded fragment can still run while _order is null, for example if the API returned
        // null, and then it renders nothing.
        if (_order != null)
        {
          loadedBuilder.OpenElement(30, "div");
          loadedBuilder.AddAttribute(31, "class", "d-flex flex-column");
          loadedBuilder.OpenComponent<OrderHeader>(32);
          loadedBuilder.AddAttribute(33, "Order", _order);
          loadedBuilder.CloseComponent();
          loadedBuilder.AddMarkupContent(34, "\r\n                        ");
          loadedBuilder.OpenElement(35, "div");
          loadedBuilder.AddAttribute(36, "class", "mb-3 mb-md-5");
          loadedBuilder.OpenComponent<OrderProducts>(37);
          loadedBuilder.AddAttribute(38, "Order", _order);
          loadedBuilder.CloseComponent();
          // The summary table is left out for orders flagged HidePricing; products, payment
          // details and plans still show.
          if (!_order.HidePricing)
          {
            loadedBuilder.OpenComponent<OrderSummaryTable>(39);
            loadedBuilder.AddAttribute(40, "Order", _order);
            loadedBuilder.CloseComponent();
          }
          loadedBuilder.CloseElement();
          loadedBuilder.AddMarkupContent(41, "\r\n                        ");
          loadedBuilder.OpenComponent<OrderPaymentDetails>(42);
          loadedBuilder.AddAttribute(43, "Order", _order);
          loadedBuilder.CloseComponent();
          loadedBuilder.AddMarkupContent(44, "\r\n                        ");
          loadedBuilder.OpenComponent<OrderPaymentPlans>(45);
          loadedBuilder.AddAttribute(46, "Order", _order);
          loadedBuilder.CloseComponent();
          loadedBuilder.CloseElement();
        }
      }));
      builder.CloseComponent();

      builder.CloseElement();
      builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
      // IJSInProcessRuntime exists only when the component runs in the browser under WebAssembly.
      // During server prerendering the request is skipped and the page shows the loader instead.
      if (_jsRuntime is IJSInProcessRuntime)
      {
        // RunTask tracks the API call so the status view follows its progress, then gives back the
        // order it returned.
        _order = await _orderMonitor.RunTask(_accountOrderApi.GetOrder(Locator));
      }
      else
      {
        // Setting IsLoading without starting a task keeps the Initializing loader on screen.
        _orderMonitor.IsLoading = true;
      }
    }
  }
}
