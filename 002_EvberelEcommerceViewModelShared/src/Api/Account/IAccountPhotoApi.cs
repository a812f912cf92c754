/*
 * Declares one operation that uploads a GuestPhotoUploadInfo and is answered with a
 * Response<bool>.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Api.Account;

public interface IAccountPhotoApi
{
    Task<Response<bool>> Upload(GuestPhotoUploadInfo guestPhoto);
}
