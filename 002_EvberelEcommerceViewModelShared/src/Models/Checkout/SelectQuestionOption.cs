namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

/// <summary>
/// One option of a dropdown or multi-select question. An option with AllowFreeForm asks for extra
/// text when it is chosen.
/// </summary>
public class SelectQuestionOption
{
    public int AnswerId { get; set; }
    public string DisplayText { get; set; }
    public bool AllowFreeForm { get; set; }
    public bool FreeFormIsMandatory { get; set; }
    public string FreeFormDefaultValue { get; set; }
    public int? FreeFormMaxCharacters { get; set; }
}
