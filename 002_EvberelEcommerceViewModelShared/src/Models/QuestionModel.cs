using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// One input of a product questionnaire, bound to the form. A question can expand into several
/// models: one per free-text field (told apart by TextAnswerId), and a hidden child free-text model
/// per option that allows free text (ParentAnswerId is that option's answer id).
/// </summary>
public class QuestionModel
{
    public QuestionModel(int questionGroupId, int questionId, int questionGroupType)
    {
        QuestionGroupId = questionGroupId;
        QuestionId = questionId;
        QuestionGroupType = questionGroupType;
    }

    public QuestionModel(int questionGroupId, int questionId, int questionGroupType, int parentAnswerId)
        : this(questionGroupId, questionId, questionGroupType)
    {
        ParentAnswerId = parentAnswerId;
    }

    public int QuestionGroupId { get; }
    public int QuestionId { get; }
    public int QuestionGroupType { get; }
    public int? ParentAnswerId { get; }

    public ProductQuestionType Type { get; set; }
    public string Label { get; set; }
    public bool Required { get; set; }
    public bool ShouldShow { get; set; }
    public QuestionInputInfo QuestionInputInfo { get; set; }

    public int TextAnswerId { get; set; }
    public string TextAnswerValue { get; set; }
    public int? MaxCharacters { get; set; }
    public int? DropdownSelectedAnswerId { get; set; }
    public int[] MultiSelectAnswerIds { get; set; } = Array.Empty<int>();
    public DateTime? DateTimeAnswerValue { get; set; }
}
