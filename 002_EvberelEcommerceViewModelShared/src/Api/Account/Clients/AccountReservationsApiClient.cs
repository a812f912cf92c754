/*
 * Queries and reschedules reservations under /api/ViewModel/Account/Reservations. A POST fetches
 * the reservations for an order line. Two PUTs reschedule either a single event reservation or a
 * whole event series. Each call is one awaited request on the injected IHttpClientCaller, with the
 * request object as the body.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountReservationsApiClient : IAccountReservationsApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountReservationsApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			
        private string enc(object value) =>
            HttpUtility.UrlEncode(value.ToString());


		public async Task<GuestReservationInfosResponse> GetReservationsForOrderLine(GuestOrderLineInfoRequest request)
		{
			return await _httpClientCaller.SendAsync<GuestOrderLineInfoRequest, GuestReservationInfosResponse>(HttpMethod.Post, "/api/ViewModel/Account/Reservations/GetReservationsForOrderLine", request);
		}
		public async Task<UpdateEventReservationResponse> UpdateEventReservation(EventRescheduleRequest request)
		{
			// Single-event and series rescheduling return the same response type but go to
			// separate endpoints. The request type (EventRescheduleRequest or
			// EventSeriesRescheduleRequest) decides which route is used.
			return await _httpClientCaller.SendAsync<EventRescheduleRequest, UpdateEventReservationResponse>(HttpMethod.Put, "/api/ViewModel/Account/Reservations/EventReservation", request);
		}
		public async Task<UpdateEventReservationResponse> UpdateEventSeriesReservation(EventSeriesRescheduleRequest request)
		{
			return await _httpClientCaller.SendAsync<EventSeriesRescheduleRequest, UpdateEventReservationResponse>(HttpMethod.Put, "/api/ViewModel/Account/Reservations/EventSeriesReservation", request);
		}
	}
}
