/*
 * Reads and edits the guest's associates and relationships under /api/ViewModel/Account. Two GETs
 * return the associates and the relationship types, a POST sets a relationship, and a DELETE
 * removes one by guest id. These methods do not await: each one hands back the caller's Task as it
 * is, without building an async state machine.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients
{
	public class AccountRelationshipApiClient : IAccountRelationshipApi
	{
		private readonly TraderX.Core.Shared.IHttpClientCaller _httpClientCaller;

        public AccountRelationshipApiClient(TraderX.Core.Shared.IHttpClientCaller httpClientCaller)
        {
			_httpClientCaller = httpClientCaller;
		}
			

		public Task<List<GuestAssociateInfo>> GetAssociates()
		{
			return _httpClientCaller.SendAsync<List<GuestAssociateInfo>>(HttpMethod.Get, "/api/ViewModel/Account/Associates");
		}
		public Task<List<Relationship>> GetRelationshipTypes()
		{
			return _httpClientCaller.SendAsync<List<Relationship>>(HttpMethod.Get, "/api/ViewModel/Account/Relationships");
		}
		public Task DeleteRelationship(int toGuestId)
		{
			// The int id goes straight into the path, so toGuestId 42 targets
			// /api/ViewModel/Account/Relationship/42. No body is sent and no result is read.
			return _httpClientCaller.SendWithoutResponseAsync(HttpMethod.Delete, $"/api/ViewModel/Account/Relationship/{toGuestId}");
		}
		public Task<GuestAssociateInfo> SetRelationship(GuestRelationshipRequest request)
		{
			return _httpClientCaller.SendAsync<GuestRelationshipRequest, GuestAssociateInfo>(HttpMethod.Post, "/api/ViewModel/Account/Relationship", request);
		}
	}
}
