/*
 * Metadata for a guest photo: ids, description, content type, width, height, a navigation URL and
 * whether it can be resized.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class GuestPhotoInfo
    {
        public string Id { get; set; }
        public string AlbumId { get; set; }
        public string Description { get; set; }
        public string ContentType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string NavigateUrl { get; set; }
        public bool IsResizable { get; set; }
    }
}
