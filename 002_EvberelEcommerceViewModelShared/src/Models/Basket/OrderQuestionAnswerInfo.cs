/*
 * Holds the question answers for a core product and its event ids, with a flag for showing them in
 * ecommerce.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class OrderQuestionAnswerInfo
{
    public int CoreProductId { get; set; }
    public IEnumerable<int> EventIds { get; set; }
    public bool ShouldDisplayInEcommerce { get; set; }
    public List<string> QuestionAnswers { get; set; }
}
