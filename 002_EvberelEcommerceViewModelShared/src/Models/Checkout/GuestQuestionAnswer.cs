using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

/// <summary>
/// A guest's answer to one product question. Only the fields of the question's type are set;
/// free-text answers hold one value per text field, keyed by text answer id.
/// </summary>
public class GuestQuestionAnswer
{
    public int QuestionId { get; set; }
    public int QuestionGroupId { get; set; }
    public int QuestionGroupType { get; set; }
    public ProductQuestionType QuestionType { get; set; }

    public List<int> TextAnswerIds { get; set; } = new();
    public Dictionary<int, string> TextValues { get; set; } = new();
    public int? DropdownSelectedValue { get; set; }
    public string DropdownSelectedFreeFormValue { get; set; }
    public List<int> MultiSelectedValues { get; set; } = new();
    /// <summary>
    /// Free text entered for selected options, keyed by the option's answer id.
    /// </summary>
    public Dictionary<int, string> MultiSelectedFreeFormValues { get; set; } = new();
    public DateTime? DateTimeValue { get; set; }
}
