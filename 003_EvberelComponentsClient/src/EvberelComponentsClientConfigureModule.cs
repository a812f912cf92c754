/*
 * Registers the library's modal, banner and slide-out services with the client's dependency
 * injection container when the client configures its modules.
 */
using Evberel.Components.Shared;
using Microsoft.Extensions.DependencyInjection;
using TraderX.Core.Shared.ClientModuleConfiguration;

namespace Evberel.Components.Client;

#pragma warning disable 1591

public class EvberelComponentsClientConfigureModule: IClientConfigureModule {
    public string ModuleName => "Evberel Components Client";

    public string ShortDescription => "Standard Components Library for Evberel.";

    public void Configure (ClientConfigurationBuilder builder) {
        // Scoped registration gives one instance per dependency injection scope, so components in
        // the same scope share each service.
        builder.Services.AddScoped<IEvberelModalService, EvberelModalService> ();
        builder.Services.AddScoped<IEvberelBannerService, EvberelBannerService> ();
        builder.Services.AddScoped<IEvberelSlideOutService, EvberelSlideOutService> ();
    }
}
