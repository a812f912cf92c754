/*
 * Checks each routed page's authorize attributes and, in client render mode, sends a user who
 * fails them to the login route, with the current address as the return target.
 * SimpleAuthorizeRouteView renders SimpleRouterView before the normal page output and passes it
 * the route data. SimpleRouterView reads the page type's attributes through
 * AuthorizeDataTypeChecker, merges them into one policy and asks the authorization service. The
 * checker keeps one shared, per-type cache of those attributes.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Authorization;
using System.Security.Claims;
using System.Collections.Concurrent;
using TraderX.Core.Shared.Client.RenderMode;

namespace Evberel.Ecommerce.Client.Shared;

public class SimpleRouterView : ComponentBase
{
    [CascadingParameter] private Task<AuthenticationState>? ExistingCascadedAuthenticationState { get; set; }

    [Parameter] public RouteData RouteData { get; set; } = default!;

    [Parameter] public object? Resource { get; set; } = default!;

    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    [Inject] private IAuthorizationPolicyProvider AuthorizationPolicyProvider { get; set; } = default!;

    [Inject] private IAuthorizationService AuthorizationService { get; set; } = default!;

    [Inject] private IRenderMode RenderingMode { get; set; } = default!;

    protected override async Task OnParametersSetAsync()
    {
        bool pageRequiresAuthentication = RequiresAuthentication(RouteData.PageType);
        // The user comes from the cascaded authentication state, and Resource is passed to the
        // authorization service as the resource.
        bool pageAuthorized = await IsAuthorizedAsync((await ExistingCascadedAuthenticationState)?.User, RouteData.PageType);


        // No redirect happens in other render modes, or for pages with no authorize attributes or
        // with an allow-anonymous attribute.
        if (RenderingMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client &&
            pageRequiresAuthentication &&
            pageAuthorized == false)
        {
            // The current absolute URI is escaped into the login route format. With forceLoad and
            // replace both false, this navigates on the client and adds a history entry.
            NavigationManager.NavigateTo(
                string.Format(PageRoutes.AuthenticationLoginWithReturn, Uri.EscapeDataString(NavigationManager.Uri)),
                false,
                false);
        }

        await base.OnParametersSetAsync();
    }

    bool RequiresAuthentication(Type type)
    {
        // Null means either an allow-anonymous attribute or no authorize attributes at all, so
        // both count as public.
        IAuthorizeData[]? attributes = AuthorizeDataTypeChecker.GetAuthorizeDataForType(type);
        if (attributes == null)
        {
            return false; // Page is annotated with [AllowAnonymous]
        }

        return attributes.Any();
    }

    async Task<bool> IsAuthorizedAsync(ClaimsPrincipal? user, Type type)
    {

        IAuthorizeData[]? attributes = AuthorizeDataTypeChecker.GetAuthorizeDataForType(type);
        if (attributes == null)
        {
            return true; // Page is annotated with [AllowAnonymous] and is thus allowed to any user, even when not authenticated
        }

        // This throws NotSupportedException before any policy is built if an attribute names a
        // scheme.
        EnsureNoAuthenticationSchemeSpecified(attributes);
        // The policies and roles of all attributes are merged, so the user must satisfy every one.
        AuthorizationPolicy authorizationPolicy = await AuthorizationPolicy.CombineAsync(AuthorizationPolicyProvider, attributes);

        // Request authorization
        AuthorizationResult result = await AuthorizationService.AuthorizeAsync(user, Resource, authorizationPolicy);
        return result.Succeeded;
    }

    static void EnsureNoAuthenticationSchemeSpecified(IAuthorizeData[] authorizeData)
    {
        for (int i = 0; i < authorizeData.Length; i++)
        {
            IAuthorizeData attribute = authorizeData[i];
            if (string.IsNullOrEmpty(attribute.AuthenticationSchemes) == false)
            {
                throw new NotSupportedException($"The authorization data specifies an authentication scheme with value '{attribute.AuthenticationSchemes}'. Authentication schemes cannot be specified for components.");
            }
        }
    }
}

public class SimpleAuthorizeRouteView : RouteView
{
    /// <inheritdoc />
    protected override void Render(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Only RouteData is passed here, so the child's Resource stays null.
        builder.OpenComponent<SimpleRouterView>(0);
        builder.AddAttribute(1, "RouteData", RouteData);
        builder.CloseComponent();
        base.Render(builder);
    }
}

public static class AuthorizeDataTypeChecker
{
    static readonly ConcurrentDictionary<Type, IAuthorizeData[]?> _cache = new ConcurrentDictionary<Type, IAuthorizeData[]?>();

    public static IAuthorizeData[]? GetAuthorizeDataForType(Type type)
    {
        // The lookup and the store are separate steps, so two threads may compute the same type at
        // once. Both get the same result and the last write wins.
        if (!_cache.TryGetValue(type, out IAuthorizeData[]? value))
        {
            value = ComputeAuthorizeDataForType(type);
            _cache[type] = value;
        }
        return value;
    }

    static IAuthorizeData[]? ComputeAuthorizeDataForType(Type type)
    {
        // Inherited attributes from base classes are included.
        object[] customAttributes = type.GetCustomAttributes(inherit: true);
        List<IAuthorizeData>? list = null;
        for (int i = 0; i < customAttributes.Length; i++)
        {
            // An allow-anonymous attribute anywhere wins, even over authorize attributes already
            // collected.
            if (customAttributes[i] is IAllowAnonymous)
            {
                return null;
            }

            if (customAttributes[i] is IAuthorizeData item)
            {
                if (list == null)
                {
                    list = new List<IAuthorizeData>();
                }
                list.Add(item);
            }
        }
        // This returns null when no authorize attribute was found, the same as for an anonymous
        // page.
        return list?.ToArray();
    }
}
