// Stand-in for the maker's framework (TraderX.Core): at start it loads the modules' scripts and
// takes the signed-in user back from the persisted token; at sign-in it keeps the new token and
// the user that it names.
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using TraderX.Core.Essentials.Client.Startup;
using TraderX.Core.UserAuthenticationModule.Shared.Models;

namespace TraderX.Core.Shared.Client.StateManagement;

public class Bootstrapper : IBootstrapper
{
    private readonly IAuthState _authState;
    private readonly IEnumerable<IModuleScript> _moduleScripts;
    private readonly IServiceProvider _services;

    public Bootstrapper(IAuthState authState, IEnumerable<IModuleScript> moduleScripts, IServiceProvider services)
    {
        _authState = authState;
        _moduleScripts = moduleScripts;
        _services = services;
    }

    public async Task Bootstrap()
    {
        foreach (var script in _moduleScripts)
            await script.Load();

        var token = _authState.Token.GetItem();
        if (string.IsNullOrWhiteSpace(token))
            return;

        var auth = ReadToken(token, DateTimeOffset.UtcNow);
        if (auth != null)
        {
            _authState.Auth.SetItem(auth);
            return;
        }

        // The kept token has expired: the identity provider may still hand out a fresh one
        // without asking the user.
        var fresh = await RequestTokenSilently();
        if (fresh != null && ReadToken(fresh, DateTimeOffset.UtcNow) != null)
        {
            await PerformLogin(fresh);
            return;
        }
        _authState.Auth.SetItem(null);
        _authState.Token.SetItem(null);
    }

    /// <summary>
    /// Keeps the token first and then the user it names, so that a listener to Auth finds both.
    /// </summary>
    public Task PerformLogin(string token)
    {
        _authState.Token.SetItem(token);
        _authState.Auth.SetItem(ReadToken(token, null));
        return Task.CompletedTask;
    }

    private async Task<string> RequestTokenSilently()
    {
        var provider = _services.GetService<IAccessTokenProvider>();
        if (provider == null)
            return null;
        try
        {
            var result = await provider.RequestAccessToken();
            return result.TryGetToken(out var accessToken) ? accessToken.Value : null;
        }
        catch (Exception)
        {
            // No identity provider script in the page, or it failed: the user is signed out.
            return null;
        }
    }

    /// <summary>
    /// Reads the user from the JWT's claims: "oid" or "sub" for the id, "name" (or given and
    /// family name) for the display name, "permissions" or "roles" for the permissions. Gives null
    /// for a token that is not a JWT or that expired before <paramref name="now"/>.
    /// </summary>
    private static AuthenticationResult ReadToken(string token, DateTimeOffset? now)
    {
        var parts = token.Split('.');
        if (parts.Length < 2)
            return null;
        JsonElement claims;
        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            claims = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload))).RootElement;
        }
        catch (Exception e) when (e is FormatException or JsonException)
        {
            return null;
        }
        if (claims.ValueKind != JsonValueKind.Object)
            return null;

        if (now != null && claims.TryGetProperty("exp", out var exp) && exp.TryGetInt64(out var seconds)
            && DateTimeOffset.FromUnixTimeSeconds(seconds) <= now)
            return null;

        var displayName = Text(claims, "name");
        if (string.IsNullOrWhiteSpace(displayName))
            displayName = $"{Text(claims, "given_name")} {Text(claims, "family_name")}".Trim();

        return new AuthenticationResult
        {
            UserId = Text(claims, "oid") ?? Text(claims, "sub"),
            DisplayName = displayName,
            Permissions = Values(claims, "permissions").Concat(Values(claims, "roles")).Distinct().ToList()
        };
    }

    private static string Text(JsonElement claims, string name) =>
        claims.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

    /// <summary>
    /// A claim may hold one value, a space separated list or an array.
    /// </summary>
    private static IEnumerable<string> Values(JsonElement claims, string name)
    {
        if (!claims.TryGetProperty(name, out var value))
            return Enumerable.Empty<string>();
        if (value.ValueKind == JsonValueKind.Array)
            return value.EnumerateArray().Where(v => v.ValueKind == JsonValueKind.String).Select(v => v.GetString());
        if (value.ValueKind == JsonValueKind.String)
            return value.GetString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return Enumerable.Empty<string>();
    }
}
