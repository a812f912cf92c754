namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

/// <summary>
/// A question asked for a product line. It applies to a core product, to events of it, and
/// optionally only when one of the related variants or add-ons is chosen (empty lists mean no
/// such restriction). The input details sit in QuestionInputInfo, by question type.
/// </summary>
public class ProductQuestionInfo
{
    public int QuestionId { get; set; }
    public int QuestionGroupId { get; set; }
    public int QuestionGroupType { get; set; }
    public ProductQuestionType Type { get; set; }
    public string Label { get; set; }
    public bool ShouldDisplayInEcommerce { get; set; }

    public int CoreProductId { get; set; }
    public List<int> EventIds { get; set; } = new();
    public List<int> RelatedVariantIds { get; set; } = new();
    public List<int> RelatedAddonIds { get; set; } = new();

    public QuestionInputInfo QuestionInputInfo { get; set; } = new();
}
