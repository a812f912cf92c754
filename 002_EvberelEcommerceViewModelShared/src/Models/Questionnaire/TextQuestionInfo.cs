namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

/// <summary>
/// One text field of a free-text question.
/// </summary>
public class TextQuestionInfo
{
    public int AnswerId { get; set; }
    public string QuestionText { get; set; }
    public string DefaultValue { get; set; }
    public int? MaxCharacters { get; set; }
    public bool Required { get; set; }
}
