namespace Evberel.Components.Client;

/// <summary>
/// Asks the provider to close its panel if the open request matches, for example
/// new SlideOutCloseRequest(r => r.Component == typeof(BasketSlideout)).
/// </summary>
public class SlideOutCloseRequest
{
    private readonly Func<SlideOutRequest, bool> _predicate;

    public SlideOutCloseRequest(Func<SlideOutRequest, bool> predicate)
    {
        _predicate = predicate ?? throw new ArgumentNullException(nameof(predicate));
    }

    public bool ShouldClose(SlideOutRequest request) => _predicate(request);
}
