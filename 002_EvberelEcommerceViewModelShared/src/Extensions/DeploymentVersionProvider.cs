/*
 * Binds the "Evberel.Version" configuration section into one DeploymentVersion at construction,
 * then returns that same instance on every call.
 */
using Microsoft.Extensions.Configuration;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Extensions;

public class DeploymentVersionProvider
{
    private DeploymentVersion _version;

    public DeploymentVersionProvider(IConfiguration configuration)
    {
        _version = new DeploymentVersion();
        configuration.Bind("Evberel.Version", _version);
    }

    public DeploymentVersion GetDeploymentVersion()
    {
        return _version;
    }
}
