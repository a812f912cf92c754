/*
 * Sends Google Analytics events through a JavaScript helper module and defines the event payloads
 * it sends. The service imports "./js/gtagHelper.js" lazily on the first CreateEvent and passes
 * each event object to its triggerGTagEvent function. Every event class fixes EventType to
 * "event", names the event, and builds its Value dictionary once in the constructor. Item entries
 * come from GAHelper.CreateProductData, with basket or order lines gathered by
 * GAHelper.ExtractLines.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client.Services
{
    public class GoogleAnalyticService : IGoogleAnalyticService
    {
        /// <summary>
        /// Lazy makes the import run only once; every later call awaits the same task and so reuses
        /// the loaded module.
        /// </summary>
        private readonly Lazy<Task<IJSObjectReference>> _moduleTask;

        public GoogleAnalyticService(IJSRuntime jsRuntime)
        {
            _moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>(
                "import", "./js/gtagHelper.js").AsTask());
        }

        public async ValueTask CreateEvent(GoogleAnalyticEvent analyticEvent)
        {
            var module = await _moduleTask.Value;
            // Each call awaits the import first, so the first event waits for the module to load;
            // if the import fails, the faulted task stays cached and every call rethrows.
            await module.InvokeVoidAsync("triggerGTagEvent", analyticEvent);
        }
    }

    public class GAEventViewItem : GoogleAnalyticEvent
    {
        public override string EventType => "event";
        public override string EventName => "view_item";
        public override Dictionary<string, object> Value { get; }
        public GAEventViewItem(EProductResponse product, GASettings settings)
        {
            // The product is passed with 1 as GAHelper's third argument, as in both select_item
            // overloads.
            Value = GAHelper.CreateProductData(product, settings, 1);
        }
    }

    public class GAEventLogin : GoogleAnalyticEvent
    {
        public override string EventType => "event";
        public override string EventName => "login";
        public override Dictionary<string, object> Value { get; }
        /// <summary>
        /// The login method string is sent unchanged under "method".
        /// </summary>
        public GAEventLogin(string method)
        {
            Value = new Dictionary<string, object>
            {
                { "method", method }
            };
        }
    }

    public class GAEventBeginCheckout : GoogleAnalyticEvent
    {
        public override string EventType => "event";
        public override string EventName => "begin_checkout";
        public override Dictionary<string, object> Value { get; }
        /// <summary>
        /// "value" is the basket total and "coupon" the basket promo code; items has one entry per
        /// line that GAHelper.ExtractLines returns.
        /// </summary>
        public GAEventBeginCheckout(BasketInfo basket, GASettings settings)
        {
            Value = new Dictionary<string, object>
            {
                { "currency", settings.CurrencyCode },
                { "coupon", basket.PromoCode },
                { "value", basket.Total },
                { "items",
                    GAHelper.ExtractLines(basket).Select(p => GAHelper.CreateProductData(p, settings)).ToArray()
                }
            };
        }
    }

    public class GAEventAddPaymentInfo : GoogleAnalyticEvent
    {
        public override string EventType => "event";
        public override string EventName => "add_payment_info";
        public override Dictionary<string, object> Value { get; }

        /// <summary>
        /// Unlike begin_checkout, "value" is the amount argument rather than the basket total, so
        /// it may differ from basket.Total.
        /// </summary>
        public GAEventAddPaymentInfo(BasketInfo basket, GASettings settings, decimal amount, string type)
        {
            Value = new Dictionary<string, object>
            {
                { "currency", settings.CurrencyCode },
                { "coupon", basket.PromoCode },
                { "value", amount },
                { "payment_type", type },
                { "items",
                    GAHelper.ExtractLines(basket).Select(p => GAHelper.CreateProductData(p, settings)).ToArray()
                }
            };
        }

        /// <summary>
        /// Builds the same payload from a confirmed order, but without a "coupon" key.
        /// </summary>
        public GAEventAddPaymentInfo(OrderConfirmationInfo orderConfirmationInfo, GASettings settings, decimal amount, string type)
        {
            Value = new Dictionary<string, object>
            {
                { "currency", settings.CurrencyCode },
                { "value", amount },
                { "payment_type", type },
                { "items",
                    GAHelper.ExtractLines(orderConfirmationInfo).Select(p => GAHelper.CreateProductData(p, settings)).ToArray()
                }
            };
        }
    }

    public class GAEventPurchase : GoogleAnalyticEvent
    {
        public override string EventType => "event";
        public override string EventName => "purchase";
        public override Dictionary<string, object> Value { get; }

        public GAEventPurchase(OrderConfirmationInfo orderConfirmationInfo, GASettings settings)
        {
            // "transaction_id" is the order's Id and "value" its Total; no coupon is sent.
            Value = new Dictionary<string, object>
            {
                { "transaction_id", orderConfirmationInfo.Id },
                { "currency", settings.CurrencyCode },
                { "value", orderConfirmationInfo.Total },
                { "items",
                    GAHelper.ExtractLines(orderConfirmationInfo).Select(p => GAHelper.CreateProductData(p, settings)).ToArray()
                }
            };
        }
    }

    public class GAEventSelectItem : GoogleAnalyticEvent
    {
        public override string EventType => "event";
        public override string EventName => "select_item";
        public override Dictionary<string, object> Value { get; }

        /// <summary>
        /// Items always holds exactly one product entry, and the list id and name come from the
        /// caller.
        /// </summary>
        public GAEventSelectItem(EProductResponse product, string listId, string listName, GASettings settings)
        {
            Value = new Dictionary<string, object>
            {
                { "item_list_id", listId },
                { "item_list_name", listName },
                { "items", new[]
                    {
                        GAHelper.CreateProductData(product, settings, 1)
                    }
                }
            };
        }

        /// <summary>
        /// Builds the same payload as the overload above, for the lighter product response type.
        /// </summary>
        public GAEventSelectItem(EProductLiteResponse product, string listId, string listName, GASettings settings)
        {
            Value = new Dictionary<string, object>
            {
                { "item_list_id", listId },
                { "item_list_name", listName },
                { "items", new[]
                    {
                        GAHelper.CreateProductData(product, settings, 1)
                    }
                }
            };
        }
    }
}
