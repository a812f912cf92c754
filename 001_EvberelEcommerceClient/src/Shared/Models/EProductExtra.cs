/*
 * Describes a product extra by its id, optional amount, quantity and extra type from the shared
 * view models.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using System;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class EProductExtra
{
    public int ExtraId { get; set; }
    public decimal? Amount { get; set; }
    public int Quantity { get; set; }
    public ViewModel.Shared.Models.EProduct.EProductExtraType Type { get; set; }
}
