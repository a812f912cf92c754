/*
 * A single-select question: its options, an optional default answer id and whether an answer is
 * required.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

public class SelectQuestionInfo
{
    public List<SelectQuestionOption> Options { get; set; } = new();
    public int? DefaultSelectedAnswerId { get; set; }
    public bool Required { get; set; }
}
