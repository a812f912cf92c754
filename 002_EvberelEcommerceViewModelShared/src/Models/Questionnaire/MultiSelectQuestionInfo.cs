/*
 * A multi-select question: its options, the answer ids selected by default and whether it is
 * required. Both collections start empty.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

public class MultiSelectQuestionInfo
{
    public List<SelectQuestionOption> Options { get; set; } = new();
    public int[] DefaultSelectedAnswerIds { get; set; } = Array.Empty<int>();
    public bool Required { get; set; }
}
