/*
 * Names three web stores, each with a Display description that repeats its member name.
 */
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Constants;

public enum OnlineLocations
{
    [Display(Description = "WebStore")]
    WebStore,
    /// <summary>
    /// SummerWebstore is 1 and WinterWebstore 2, by declaration order.
    /// </summary>
    [Display(Description = "SummerWebstore")]
    SummerWebstore,
    [Display(Description = "WinterWebstore")]
    WinterWebstore
}
