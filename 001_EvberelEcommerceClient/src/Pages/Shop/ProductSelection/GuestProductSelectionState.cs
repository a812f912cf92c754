/*
 * Holds the client-side product choices made for each guest in the shop: the product selection,
 * chosen event, tiered price, guest quantity, payment plan, add-ons and attributes.
 * GuestProductSelectionState wraps a ProductSelectionState and, when it is turned into a
 * GenericRequest, adds the guest's reference and core guest id. AddOnSelection sets its starting
 * selection and quantity from the add-on's type and boolean defaults.
 */
using Evberel.Core;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public record GuestProductSelectionState
{
    public GuestProductSelectionState(ProductSelectionState defaultProductSelection, SimpleGuestProfile guest, int guestIndex, Guid? existingReference = null)
    {
        ProductSelection = defaultProductSelection;
        Guest = guest;
        GuestIndex = guestIndex;
        GuestReference = existingReference;
    }

    public ProductSelectionState ProductSelection { get; init; }
    
    public SimpleGuestProfile Guest { get; init; }
    
    public int GuestIndex { get; init; }
    
    /// <summary>
    /// Unlike the other properties this one has a setter, so it can be assigned after construction;
    /// it starts as the optional existing reference, which is null when none is passed.
    /// </summary>
    public Guid? GuestReference { get; set; }

    public GenericRequest ToGenericRequest()
    {
        // Builds the request from the shared product selection, then writes the guest fields over
        // it, so each guest's request carries that guest's identity.
        var selection = ProductSelection.ToGenericRequest();

        selection.GuestReference = GuestReference;
        selection.CoreGuestId = Guest.CoreGuestId;

        return selection;
    }

    /// <summary>
    /// Only the product selection is checked; the guest and the reference do not affect validity.
    /// </summary>
    public bool IsValidForSubmission()
    {
        return ProductSelection.IsValidForSubmission();
    }
}

public record EventSelection
{
    public EventSelection(int coreProductId, EProductEventResponse selectedEvent)
    {
        CoreProductId = coreProductId;
        Event = selectedEvent;
    }

    public EProductEventResponse Event { get; set; }
    public int CoreProductId { get; set; }
}

public record TieredPriceSelection(TieredPriceSummaryInfo Price, int CoreProductId, TieredPriceRequest TieredPriceSearchRequest);

public record GuestSelectionEvent
{
    public GuestSelectionEvent(SimpleGuestProfile guest, int quantity)
    {
        Guest = guest;
        Quantity = quantity;
    }

    public SimpleGuestProfile Guest { get; init; }
    public int Quantity { get; init; }
}

public record PaymentPlanSelection
{
    public PaymentPlanResponse? PaymentPlan { get; init; }
}

public record AddOnSelection
{
    public AddOnSelection(EProductAddonResponse addOn, bool? paymentPlanDefaultValue = null)
    {
        AddOn = addOn;
        Quantity = 0;
        // Simple add-ons count as selected from the start, with quantity 0.
        if (addOn.Type == EAddonType.Simple)
        {
            HasSelection = true;
        }
        else if (addOn.BooleanType != null)
        {
            if (addOn.BooleanType.True.IsDefault)
            {
                HasSelection = true;
                Quantity = 1;
            }
            // If both True and False are marked as default, this check runs last, so the quantity
            // ends at 0.
            if (addOn.BooleanType.False.IsDefault)
            {
                HasSelection = true;
                Quantity = 0;
            }
        }

        // A plan selection is created only when the add-on allows payment plans and a default
        // value, true or false, is passed; its PaymentPlan starts null.
        if (addOn.AvailableOnPaymentPlan && paymentPlanDefaultValue is not null)
        {
            PaymentPlanSelection = new PaymentPlanSelection();
        }
    }

    public EProductAddonResponse AddOn { get; set; }

    /// <summary>
    /// The constructor does not set this, so it stays 0 until assigned.
    /// </summary>
    public decimal TotalPrice { get; set; }

    public int Quantity { get; set; }

    public bool HasSelection { get; set; }

    public decimal SelectionTotalPrice
    {
        get
        {
            // For example, a TotalPrice of 50 with an admin fee of 5 gives 55; with no plan
            // chosen, the result is 50.
            return TotalPrice + (this.PaymentPlanSelection?.PaymentPlan?.AdminFeeBaseAndInclusive ?? 0);
        }
    }

    public PaymentPlanSelection? PaymentPlanSelection { get; init; } = null;

    public int? SelectedRentalPackageId { get; init; } = null;
}

public record AttributeSelection
{
    public AttributeSelection(AttributeResponse attribute)
    {
        Attribute = attribute;
    }

    public AttributeResponse Attribute { get; set; }

    /// <summary> List of values selected by user </summary>
    public List<int> SelectedValues { get; set; } = new List<int>();
}
