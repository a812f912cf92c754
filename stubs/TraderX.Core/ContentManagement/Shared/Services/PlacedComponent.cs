// Stand-in for the maker's framework (TraderX.Core): a component ready to render in a layout or slot.
namespace TraderX.Core.ContentManagement.Shared.Services;

/// <param name="ComponentType">The component class to render.</param>
/// <param name="Model">The model JSON handed to its Model parameter, after the handlers ran.</param>
public record PlacedComponent(Type ComponentType, string Model);
