/*
 * A guest photo upload: the guest id, the file name, the media type and the raw bytes.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class GuestPhotoUploadInfo
{
    public int GuestId { get; set; }
    public string FileName { get; set; }
    public string MediaType { get; set; }
    public byte[] Data { get; set; }
}
