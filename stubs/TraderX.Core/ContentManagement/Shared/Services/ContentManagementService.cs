// Stand-in for the maker's framework (TraderX.Core): finds what stands in a layout or slot and prepares each component's model.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TraderX.Core.ContentManagement.Shared.Entities;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace TraderX.Core.ContentManagement.Shared.Services;

public class ContentManagementService
{
    private readonly IContentManagementApi _api;
    private readonly IServiceProvider _services;
    private readonly ILogger<ContentManagementService> _logger;

    // The server's answers, one per place for the whole session, shared by every layout or slot
    // that shows the same place. Failed loads are dropped so that the next render asks again.
    private readonly Dictionary<string, Task<ContentResponse>> _responses = new();

    private List<ILayoutComponent> _components;
    private List<IDataSourcePropertyHandler> _dataSourceHandlers;
    private List<IRenderPropertyHandler> _renderHandlers;

    public ContentManagementService(IContentManagementApi api, IServiceProvider services, ILogger<ContentManagementService> logger)
    {
        _api = api;
        _services = services;
        _logger = logger;
    }

    /// <summary>
    /// The registered ILayoutComponent instances; they only tell their Name, Schema and type.
    /// </summary>
    public IReadOnlyList<ILayoutComponent> Components => _components ??= _services.GetServices<ILayoutComponent>().ToList();

    private List<IDataSourcePropertyHandler> DataSourceHandlers => _dataSourceHandlers ??= _services.GetServices<IDataSourcePropertyHandler>().ToList();

    private List<IRenderPropertyHandler> RenderHandlers => _renderHandlers ??= _services.GetServices<IRenderPropertyHandler>().ToList();

    public ILayoutComponent FindComponent(string name) =>
        Components.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Resolves a native slot's scope, an assembly-qualified type name such as
    /// "My.App.Banner, My.App", to the component type; null when there is none.
    /// </summary>
    public Type FindNativeType(string scope)
    {
        if (string.IsNullOrWhiteSpace(scope))
            return null;
        var wanted = scope.Replace(" ", "");
        var registered = Components.Select(c => c.GetType())
            .FirstOrDefault(t => (t.FullName + "," + t.Assembly.GetName().Name) == wanted || t.AssemblyQualifiedName == scope);
        if (registered != null)
            return registered;
        var type = Type.GetType(scope.Trim(), throwOnError: false);
        return type != null && typeof(IComponent).IsAssignableFrom(type) ? type : null;
    }

    /// <summary>
    /// The components of the layout with this scope, in order.
    /// </summary>
    public async Task<List<PlacedComponent>> GetLayout(string scope)
    {
        if (string.IsNullOrWhiteSpace(scope))
            return new List<PlacedComponent>();
        var response = await Fetch("layout\n" + scope, () => _api.GetLayout(scope));
        return await Prepare(response, scope, null, null);
    }

    /// <summary>
    /// The components of the slot with this scope and data source, in order. A native slot's scope
    /// names the component type, and every placement the server returns renders as that type.
    /// </summary>
    public async Task<List<PlacedComponent>> GetSlot(string scope, string dataSource, bool native)
    {
        if (string.IsNullOrWhiteSpace(scope))
            return new List<PlacedComponent>();
        Type nativeType = null;
        if (native)
        {
            nativeType = FindNativeType(scope);
            if (nativeType == null)
            {
                _logger.LogWarning("Content slot {Scope} names no component type.", scope);
                return new List<PlacedComponent>();
            }
        }
        var response = await Fetch("slot\n" + scope + "\n" + dataSource, () => _api.GetSlot(scope, dataSource));
        return await Prepare(response, scope, dataSource, nativeType);
    }

    private async Task<ContentResponse> Fetch(string key, Func<Task<ContentResponse>> load)
    {
        if (!_responses.TryGetValue(key, out var task))
        {
            task = load();
            _responses[key] = task;
        }
        try
        {
            return await task ?? new ContentResponse();
        }
        catch (Exception e)
        {
            if (_responses.TryGetValue(key, out var stored) && stored == task)
                _responses.Remove(key);
            _logger.LogError(e, "Loading content {Key} failed.", key.Replace('\n', ' '));
            return new ContentResponse();
        }
    }

    private async Task<List<PlacedComponent>> Prepare(ContentResponse response, string scope, string dataSource, Type nativeType)
    {
        var placements = (response.Components ?? new List<ComponentPlacement>()).Where(p => p != null).ToList();
        var prepared = await Task.WhenAll(placements.Select(p => Prepare(p, scope, dataSource, nativeType)));
        return prepared.Where(p => p != null).ToList();
    }

    private async Task<PlacedComponent> Prepare(ComponentPlacement placement, string scope, string dataSource, Type nativeType)
    {
        var component = nativeType != null
            ? Components.FirstOrDefault(c => c.GetType() == nativeType)
            : FindComponent(placement.Name);
        var type = nativeType ?? component?.GetType();
        if (type == null)
        {
            _logger.LogWarning("No layout component named {Name} is registered (scope {Scope}).", placement.Name, scope);
            return null;
        }

        var context = new PropertyHandlerContext { Scope = scope, DataSource = dataSource, Component = component };
        try
        {
            return new PlacedComponent(type, await PrepareModel(placement.Model, context));
        }
        catch (Exception e)
        {
            // One component whose data cannot be had is left out; the rest of the place still shows.
            _logger.LogError(e, "Preparing {Component} in {Scope} failed.", type.Name, scope);
            return null;
        }
    }

    private async Task<string> PrepareModel(string value, PropertyHandlerContext context)
    {
        var schema = context.Component?.Schema;
        if (string.IsNullOrEmpty(schema))
            return value;
        foreach (var handler in DataSourceHandlers.Where(h => string.Equals(h.Schema, schema, StringComparison.OrdinalIgnoreCase)))
            value = await handler.GetData(value, context);
        foreach (var handler in RenderHandlers.Where(h => string.Equals(h.Schema, schema, StringComparison.OrdinalIgnoreCase)))
            value = await handler.Render(value, context);
        return value;
    }
}
