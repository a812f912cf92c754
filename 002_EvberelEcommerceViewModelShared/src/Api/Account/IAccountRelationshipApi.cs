/*
 * Relationship contract: list associates and relationship types, delete a relationship by target
 * guest id with no result, and set a relationship, which returns a GuestAssociateInfo.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountRelationshipApi
{
    Task<List<GuestAssociateInfo>> GetAssociates();
    Task<List<Relationship>> GetRelationshipTypes();
    Task DeleteRelationship(int toGuestId);
    Task<GuestAssociateInfo> SetRelationship(GuestRelationshipRequest request);
}
