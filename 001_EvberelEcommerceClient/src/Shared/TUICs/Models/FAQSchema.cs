/*
 * Holds the list of entries for an FAQ section.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class FAQSchema
{
    public List<FAQItem> FAQItems { get; set; }
}
