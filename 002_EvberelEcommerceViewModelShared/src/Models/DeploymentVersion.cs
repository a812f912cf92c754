namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The client's build version, bound from the "Evberel.Version" configuration section.
/// </summary>
public class DeploymentVersion
{
    public string Version { get; set; }
}
