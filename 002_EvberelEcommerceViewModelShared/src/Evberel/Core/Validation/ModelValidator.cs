using System.ComponentModel.DataAnnotations;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Core.Validation;

/// <summary>
/// Validates a model without an EditContext, so no messages are shown ("silent" validation).
/// </summary>
public static class ModelValidator
{
    /// <summary>
    /// True when the model is valid: every data-annotation attribute on its properties passes
    /// (as DataAnnotationsValidator checks them), plus IValidatableObject when those pass. A
    /// QuestionModel carries no attributes; its rules are ValidateQuestion, the same check its
    /// form's EditContext runs, so that is applied as well.
    /// </summary>
    public static bool ValidateModel(object model)
    {
        ArgumentNullException.ThrowIfNull(model);

        var isValid = Validator.TryValidateObject(model, new ValidationContext(model), new List<ValidationResult>(), validateAllProperties: true);

        if (model is QuestionModel questionModel)
        {
            isValid = isValid && questionModel.ValidateQuestion().IsValid;
        }

        return isValid;
    }
}
