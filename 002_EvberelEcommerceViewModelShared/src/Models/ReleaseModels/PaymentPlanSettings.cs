namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

public class PaymentPlanSettings
{
    public string PaymentOptionText { get; set; }
    public string PaymentPlanDescription { get; set; }
    public string PaymentPlanPriceHelpText { get; set; }
    public string PaymentPlanDisclaimerLink { get; set; }
    /// <summary>
    /// 1 pre-answers the payment plan question with "no plan"; any other value leaves it unanswered.
    /// </summary>
    public int PaymentPlanDefaultSelectionOption { get; set; }
}
