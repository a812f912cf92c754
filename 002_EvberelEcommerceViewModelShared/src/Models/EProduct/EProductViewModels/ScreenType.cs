namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct.EProductViewModels;

/// <summary>
/// Screen width class, smallest first.
/// </summary>
public enum ScreenType
{
    Mobile,
    Tablet,
    Desktop
}
