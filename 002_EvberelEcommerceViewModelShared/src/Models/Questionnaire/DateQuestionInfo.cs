/*
 * A date question's optional default and whether an answer is required.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

public class DateQuestionInfo
{
    public DateTime? DefaultValue { get; set; }
    public bool Required { get; set; }
}
