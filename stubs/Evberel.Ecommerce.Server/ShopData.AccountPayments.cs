// Stand-in for the shop's database behind its server: the shape of a user's stored value history and payment plan card in the seed file shopdata.json.
namespace Evberel.Ecommerce.Server;

public partial class UserData
{
    /// <summary>
    /// The stored value transactions, oldest first; top-ups and payments add to it.
    /// </summary>
    public List<StoredValueEntryData> StoredValueHistory { get; set; } = new();

    /// <summary>
    /// The masked card the user's payment plan instalments are charged to.
    /// </summary>
    public string PaymentPlanCard { get; set; }
}

/// <summary>
/// One stored value transaction: a positive amount is a top-up, a negative one a payment.
/// </summary>
public class StoredValueEntryData
{
    public int DayOffset { get; set; }
    public string Location { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// The order it belongs to, if any.
    /// </summary>
    public string OrderReference { get; set; }
}
