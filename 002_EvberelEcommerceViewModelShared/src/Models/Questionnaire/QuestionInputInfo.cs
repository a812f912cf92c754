namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

/// <summary>
/// The inputs of a question; only the part for the question's type is set. A free-text question
/// can have several text fields, and the Default values hold the current answers.
/// </summary>
public class QuestionInputInfo
{
    public List<TextQuestionInfo> TextQuestionInfos { get; set; } = new();
    public SelectQuestionInfo SelectQuestionInfo { get; set; }
    public MultiSelectQuestionInfo MultiSelectQuestionInfo { get; set; }
    public DateQuestionInfo DateQuestionInfo { get; set; }
}
