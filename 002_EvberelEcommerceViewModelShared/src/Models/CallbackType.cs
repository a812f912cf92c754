/*
 * String constants naming callback outcomes, each equal to its own member name, so Success is
 * "Success".
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class CallbackType
    {
        public const string Success = nameof(Success);
        public const string Cancel = nameof(Cancel);
        public const string Fail = nameof(Fail);
        public const string Notification = nameof(Notification);
    }
}
