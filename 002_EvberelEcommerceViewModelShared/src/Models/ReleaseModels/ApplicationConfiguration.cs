namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

public class ApplicationConfiguration
{
    /// <summary>
    /// Sent with the login flow as the campaignId query parameter.
    /// </summary>
    public string CampaignId { get; set; }
    /// <summary>
    /// ISO 4217 code, e.g. "NZD".
    /// </summary>
    public string CurrencyCode { get; set; }
}
