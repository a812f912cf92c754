/*
 * Where title text is placed: Appended is 0, Prepended is 1, and None is 2.
 */
using System.Text.Json.Serialization;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums
{
    public enum TitleTextLocation
    {
        Appended,
        Prepended,
        None
    }
}
