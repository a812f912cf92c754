/*
 * Builds Google Analytics ecommerce event payloads as dictionaries keyed by GA parameter names.
 * Each event class fills its Value once, in its constructor. It passes every product or basket
 * line through a GAHelper.CreateProductData overload, and GASettings supplies the currency code
 * and store name. GAHelper also flattens a basket or order confirmation into a single list of
 * lines. Separately, GuaranteedValueState lets a caller await a State<T> until it holds a non-null
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using TraderX.Core.Shared.Client.StateManagement;


namespace Evberel.Ecommerce.Client.Services
{
/// <summary>
/// Reports a viewed list; both constructors send each product with quantity 1 and pass the list id
/// and name through unchanged.
/// </summary>
public class GAEventViewItemList : GoogleAnalyticEvent
{
    public override string EventType => "event";
    public override string EventName => "view_item_list";
    public override Dictionary<string, object> Value { get; }

	public GAEventViewItemList(List<EProductResponse> products, string listId, string listName, GASettings settings)
    {

        Value = new Dictionary<string, object>
        {
          { "item_list_id", listId },
          { "item_list_name", listName },
          { "items", products.Select(p => GAHelper.CreateProductData(p, settings, 1)).ToArray() }
        };
      }

	public GAEventViewItemList(List<EProductLiteResponse> products, string listId, string listName, GASettings settings)
   {

        Value = new Dictionary<string, object>
        {
          { "item_list_id", listId },
          { "item_list_name", listName },
          { "items", products.Select(p => GAHelper.CreateProductData(p, settings, 1)).ToArray() }
        };
     }
  }

public class GAEventAddToCart : GoogleAnalyticEvent
{
    public override string EventType => "event";
    public override string EventName => "add_to_cart";
    public override Dictionary<string, object> Value { get; }

      /// <summary>
      /// The event value comes from the caller rather than being summed from the lines.
      /// </summary>
      public GAEventAddToCart(List<BasketLineInfo> products, GASettings settings, decimal value)
    {

        Value = new Dictionary<string, object>
        {
          { "currency", settings.CurrencyCode },
          { "value", value },
          { "items", products.Select(p => GAHelper.CreateProductData(p,  settings)).ToArray() }
        };
      }
  }

public class GAEventRemoveFromCart : GoogleAnalyticEvent
{
    public override string EventType => "event";
    public override string EventName => "remove_from_cart";
    public override Dictionary<string, object> Value { get; }

      public GAEventRemoveFromCart(List<BasketLineInfo> products, GASettings settings)
    {

        // Value sums LineTotalWithoutAdminFee over the removed lines, so an empty list gives 0 and
        // an empty items array.
        Value = new Dictionary<string, object>
        {
          { "currency", settings.CurrencyCode},
          { "value", products.Sum(p => p.LineTotalWithoutAdminFee) },
          { "items", products.Select(p => GAHelper.CreateProductData(p,  settings)).ToArray() }
       };
     }
  }

public class GAEventViewCart : GoogleAnalyticEvent
{
    public override string EventType => "event";
    public override string EventName => "view_cart";
    public override Dictionary<string, object> Value { get; }

public GAEventViewCart(BasketInfo basket, GASettings settings)
       {

        // Value is the basket's own Total, not a sum over the lines that ExtractLines returns.
        Value = new Dictionary<string, object>
        {
          { "currency", settings.CurrencyCode},
          { "value", basket.Total },
          { "items", GAHelper.ExtractLines(basket).Select(p => GAHelper.CreateProductData(p,  settings)).ToArray() }
        };
      }
  }

public class GASettings
{
    public string CurrencyCode { get; set; }
    public string StoreName { get; set; }

 }

public static class GAHelper
{
    public static string GAPaymentKey => "GAPaymentKey";

      /// <summary>
      /// Lines are appended in a fixed order: ticket lines, extras lines, all guest lines, then the
      /// add-ons of every guest line after all guest lines; add-ons are taken from guest lines
      /// only.
      /// </summary>
      public static List<BasketLineInfo> ExtractLines(BasketInfo basket)
   {
     var lines = new List<BasketLineInfo>();
     lines.AddRange(basket.TicketInfo.Lines);
     lines.AddRange(basket.ExtrasInfo.Lines);
     lines.AddRange(basket.GuestInfos.SelectMany(g => g.Lines));
     lines.AddRange(basket.GuestInfos.SelectMany(g => g.Lines.SelectMany(l => l.AddOns)));
     return lines;
    }

      /// <summary>
      /// Mirrors the basket version for a confirmed order; each add-on is copied into a new
      /// OrderConfirmationLineInfo with only LineId, Name, Quantity and LineTotal set, so the
      /// ProductId, ProductDescription and VariantName that CreateProductData reads stay at their
      /// defaults for add-ons.
      /// </summary>
      public static List<OrderConfirmationLineInfo> ExtractLines(OrderConfirmationInfo basket)
   {
     var lines = new List<OrderConfirmationLineInfo>();
     lines.AddRange(basket.ExtraLines);
     lines.AddRange(basket.TicketLines);
     lines.AddRange(basket.Guests.SelectMany(g => g.Lines));
     lines.AddRange(basket.Guests.SelectMany(g => g.Lines.SelectMany(l => l.AddonLineInfo.Select(a => new OrderConfirmationLineInfo
         {
             LineId = a.LineId,
             Name = a.AddonName,
             Quantity = a.Quantity,
             LineTotal = a.LineTotal
         }))));
     return lines;
    }

      /// <summary>
      /// Extension method taking currency from the application configuration and the store name
      /// from the site name.
      /// </summary>
      public static GASettings ToSettings(this BootstrapInfo info)
   {
     return new GASettings
     {
       CurrencyCode = info.ApplicationConfiguration.CurrencyCode,
       StoreName = info.Settings.SiteName
      };
    }

      /// <summary>
      /// Price is the product's DisplayPrice per unit whatever the quantity; quantity defaults to
      /// 1.
      /// </summary>
      public static Dictionary<string, object> CreateProductData(EProductResponse product, GASettings settings, int quantity = 1)
    {
      return new Dictionary<string, object>
     {
       { "item_id", product.Id.ToString() },
       { "item_name", product.Name },
       { "affiliation", settings.StoreName },
       { "price", product.DisplayPrice },
       { "quantity", quantity }
    };
  }

      public static Dictionary<string, object> CreateProductData(EProductLiteResponse product, GASettings settings, int quantity = 1)
   {
     return new Dictionary<string, object>
    {
       { "item_id", product.Id.ToString() },
       { "item_name", product.Name },
       { "affiliation", settings.StoreName },
       { "price", product.DisplayPrice },
       { "quantity", quantity }
     };
   }

      public static Dictionary<string, object> CreateProductData(BasketLineInfo line, GASettings settings)
   {
     // item_id is EProductId for add-on, ticket and guest-required lines and ExtraId for extra
     // lines; the first matching pattern wins, and any other line type gets an empty string.
     string lineId = line switch
    {
      AddOnLineInfo al => al.EProductId.ToString(),
      TicketLineInfo tl => tl.EProductId.ToString(),
      GuestRequiredProductLineInfo gl => gl.EProductId.ToString(),
      ExtraLineInfo el => el.ExtraId.ToString(),
      _ => ""
    };

        // Price is per unit, e.g. a line total of 30 with quantity 3 reports 10; when quantity is
        // 0 or negative the whole line total is reported, which avoids dividing by zero.
        return new Dictionary<string, object>
    {
      { "item_id", lineId },
      { "item_name", line.ProductName },
      { "affiliation", settings.StoreName },
      { "coupon", "" },
      { "item_variant",  line.VariantName },
      { "price", line.Quantity > 0 ? line.LineTotalWithoutAdminFee / line.Quantity : line.LineTotalWithoutAdminFee },
      { "quantity", line.Quantity },
    };
  }

      public static Dictionary<string, object> CreateProductData(OrderConfirmationLineInfo line, GASettings settings)
   {
    // Same per-unit price rule as the basket overload, using LineTotal; ProductId is stored as-is
    // rather than converted to a string.
    return new Dictionary<string, object>
    {
      { "item_id", line.ProductId },
      { "item_name", line.ProductDescription },
      { "affiliation", settings.StoreName },
      { "coupon", "" },
      { "item_variant",  line.VariantName },
      { "price", line.Quantity > 0 ? line.LineTotal / line.Quantity : line.LineTotal },
      { "quantity", line.Quantity },
     };
   }
}
    /// <summary>
    /// Turns a State&lt;T&gt; that may not be filled yet into an awaitable task that completes with
    /// its first non-null item.
    /// </summary>
    public class GuaranteedValueState<T> : IDisposable
    {
        /// <summary>
        /// Created only when Load has to wait; completed by ListenTilValid.
        /// </summary>
        private TaskCompletionSource<T> _taskToWait;
        private State<T> _state;

        /// <summary>
        /// If the state already holds an item it is returned at once and no handler is attached;
        /// otherwise Changed is subscribed and the caller awaits the task until a later change
        /// supplies a value.
        /// </summary>
        public async Task<T> Load(State<T> stateToLoad)
        {
            _state = stateToLoad;
            var basket = _state.GetItem();

            if (basket is not null)
                return basket;

            _taskToWait = new TaskCompletionSource<T>();

            stateToLoad.Changed += ListenTilValid;

            return await _taskToWait.Task;
        }

        /// <summary>
        /// Changes that still leave the item null are ignored; the first non-null item completes
        /// the task, and unsubscribing right away keeps SetResult from being called a second time.
        /// </summary>
        private void ListenTilValid()
        {
            var outState = _state.GetItem();
            if (outState is not null)
            {
                _taskToWait.SetResult(outState);
                Dispose();
            }
        }

        /// <summary>
        /// Detaches the handler from the state last passed to Load; ListenTilValid also calls this
        /// once the value arrives.
        /// </summary>
        public void Dispose()
        {
            _state.Changed -= ListenTilValid;
        }
    }
}
