namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

/// <summary>
/// How an add-on is offered: Simple by quantity, YesNo as a yes/no choice, Policy as a checkbox
/// whose answer is always sent.
/// </summary>
public enum EAddonType
{
    Simple,
    YesNo,
    Policy
}
