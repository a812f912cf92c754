/*
 * Groups footer sub-categories under one footer category.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class FooterCategory
{
    public List<FooterSubCategory> SubCategories { get; set; }
}
