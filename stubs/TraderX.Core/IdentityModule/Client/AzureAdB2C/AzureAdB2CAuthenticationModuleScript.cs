// Stand-in for the maker's framework (TraderX.Core): adds setupMsal and addExtraQueryParameters to
// MSAL's AuthenticationService in the page (wwwroot/azureAdB2C.js). The library initializer
// TraderX.Core.lib.module.js does the same before the app starts.
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Client.Startup;

namespace TraderX.Core.IdentityModule.Client.AzureAdB2C;

public class AzureAdB2CAuthenticationModuleScript : IModuleScript
{
    private readonly IJSRuntime _js;

    public AzureAdB2CAuthenticationModuleScript(IJSRuntime js)
    {
        _js = js;
    }

    public async Task Load()
    {
        await using var module = await _js.InvokeAsync<IJSObjectReference>("import", "./_content/TraderX.Core/azureAdB2C.js");
        await module.InvokeVoidAsync("install");
    }
}
