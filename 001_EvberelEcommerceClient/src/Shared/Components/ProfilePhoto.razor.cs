using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components;

/// <summary>
/// A guest's photo in a circle, or the no-photo placeholder when the guest has none.
/// </summary>
public partial class ProfilePhoto
{
    private const string NoPhotoImage = "/images/empty/no-profile-picture.png";

    public enum ImageSize
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// An image URL or data URL; null or blank shows the placeholder.
    /// </summary>
    [Parameter]
    public string Image { get; set; }

    [Parameter]
    public ImageSize Size { get; set; } = ImageSize.Medium;

    private string _sizeClass => $"profile-photo--{Size.ToString().ToLowerInvariant()}";

    private int _pixels => Size switch
    {
        ImageSize.Small => 32,
        ImageSize.Large => 96,
        _ => 56
    };
}
