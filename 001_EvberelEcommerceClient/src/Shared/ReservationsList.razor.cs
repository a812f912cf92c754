/*
 * Code-behind for a Blazor component that lists order reservations and lets the user move one to
 * another event. Expanding a reservation stores its product and current event as an event
 * selection and picks a default date. GetEProductEvents loads candidate events and OnEventSelected
 * records the user's choice. SubmitReschedule then sends the expanded reservation id and the
 * chosen event to the parent's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Evberel.Ecommerce.Client.Pages.Shop.Components;

namespace Evberel.Ecommerce.Client.Shared;

public partial class ReservationsList
{

    private ActivityMonitor _reservationsActivityMonitor = new();
    private List<EProductEventResponse> _events = new();
    /// <summary>
    /// Keyed by core product id. SetExpanded adds to it with Dictionary.Add, which throws if the
    /// same key is added again.
    /// </summary>
    private Dictionary<int, EventSelection> _eventSelections = new();

    [Parameter]
    public List<OrderReservationInfo> Reservations { get; set; } = new List<OrderReservationInfo>();

    [Parameter]
    public string Locator { get; set; }

    [Parameter]
    public bool RescheduleEnabled { get; set; }

    [Parameter]
    public EventCallback<(int ReservationId, EProductEventResponse Event)> OnConfirmReschedule { get; set; }

    [Parameter]
    public DateTime? DefaultDate { get; set; }

    [Parameter]
    public bool IsConfirming { get; set; }

    /// <summary>
    /// Only checks that an event is chosen; SubmitReschedule checks the other conditions.
    /// </summary>
    private bool _canSubmit => _selectedEvent != null;

    [Inject] private IEProductApi _eProductApi { get; set; }
    [Inject] private IEvberelBannerService _bannerService { get; set; }
    [Inject] private IStringLocalizer<ReservationsList> _localizer { get; set; }

    private async Task<List<EProductEventResponse>> GetEProductEvents(EProductEventRequest request)
    {
        var response = await _reservationsActivityMonitor.RunTask(_eProductApi.GetProductEventsByCoreProductId(request));

        if (response.Success)
        {
            // On failure the previous list stays in _events and is returned unchanged.
            _events = response.Result;
        }
        else
        {
            // Shows all error messages joined by commas as one error banner, passing 3000 as its
            // last argument.
            _bannerService.Open(new BannerRequest(string.Join(",", response.Errors.Select(e => e)), BannerVariant.Error, 3000));
        }

        return _events;
    }

    private void OnEventSelected(EventSelection eventSelection, List<AttributeSelection> attributeSelections)
    {
        _attributeSelections = attributeSelections;
        _selectedEvent = eventSelection.Event;
        
        // Update events mapping, so that search funcs have the selected event id
        if (_eventSelections.Any()) 
        {
            // Writes the chosen event id into the event of the first stored selection, so later
            // lookups through this mapping see the new event; other entries are not updated.
            _eventSelections.First().Value.Event.Id = _selectedEvent.Id;
        }
    }

    private int? _expandedReservationId;
    private async void SubmitReschedule() 
    { 
        // All four conditions must hold, so a submit while IsConfirming is true does nothing.
        if (_selectedEvent != null && _expandedReservationId.HasValue && RescheduleEnabled && !IsConfirming)
        {
            await OnConfirmReschedule.InvokeAsync((_expandedReservationId.Value, _selectedEvent));
        }   
    }
    private EProductEventResponse _selectedEvent;
    private DateTime? _defaultDate;
    private List<AttributeSelection> _attributeSelections;
    
    private void SetExpanded(int reservationId)
    {
        // Once any reservation is expanded, later calls return here, so only one can be expanded.
        if (_expandedReservationId != null)
        {
            return;
        }
        
        var reservation = Reservations.FirstOrDefault(r => r.ReservationId == reservationId);

        // An unknown or non-reschedulable reservation shows a localized error banner and leaves
        // nothing expanded.
        if (reservation == null || !reservation.AllowReschedule)
        {
            _bannerService.Open(_localizer["Please contact Guest Services to reschedule this event."], BannerVariant.Error);
            return;
        }
        
        // The id is always null past the earlier check, so this sets it to reservationId.
        _expandedReservationId = _expandedReservationId == reservationId ? null : reservationId;
        _eventSelections.Add(reservation.CoreProductId, new EventSelection(reservation.CoreProductId, new EProductEventResponse() { Id = reservation.EventId }));
        // Takes only the date of the start time, so 14:30 on a day becomes midnight that day; a
        // null start time falls back to the DefaultDate parameter.
        _defaultDate = reservation.EventStartTime?.Date ?? DefaultDate;
    }
}
