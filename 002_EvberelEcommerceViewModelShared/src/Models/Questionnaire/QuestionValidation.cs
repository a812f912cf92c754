namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

/// <summary>
/// The outcome of validating one question model: valid while no error has been added.
/// </summary>
public class QuestionValidation
{
    public List<string> Errors { get; set; } = new();

    public bool IsValid => Errors == null || !Errors.Any();
}
