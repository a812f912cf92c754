using TraderX.Core.Permissions;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.MessagingService;

/// <summary>
/// Permission for an operator to answer a guest's basket questions.
/// </summary>
[PermissionGroup("MessagingService")]
public enum AnswerBasketQuestions
{
    AnswerBasketQuestion,
}
