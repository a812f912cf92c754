// Stand-in for the shop's database behind its server: the seed file's checkout rules (age groups, what a core product asks of the guest it is bought for, optional extras) and the checkout state a basket keeps.
using Evberel.CoreBusinessModule.Services.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.Server;

public partial class ShopData
{
    public CheckoutData Checkout { get; set; } = new();
}

public class CheckoutData
{
    /// <summary>
    /// Age groups by age in months; a guest belongs to those their date of birth falls in.
    /// </summary>
    public List<AgeGroupRuleInfo> AgeGroups { get; set; } = new();

    public List<CoreProductCheckoutData> CoreProducts { get; set; } = new();

    /// <summary>
    /// The questions core products ask; a question's CoreProductId is set when it is asked.
    /// </summary>
    public List<ProductQuestionInfo> Questions { get; set; } = new();

    /// <summary>
    /// The optional extras offered at checkout (a quantity of an item, or an amount to give).
    /// </summary>
    public List<EProductExtraResponse> Extras { get; set; } = new();
}

/// <summary>
/// What a core product asks of the guest it is bought for: to be of one of its age groups (any age
/// when none), answers to its questions, renter details, and a waiver of a template to be signed.
/// </summary>
public class CoreProductCheckoutData
{
    public int CoreProductId { get; set; }
    public List<int> AgeGroupIds { get; set; } = new();
    public List<int> QuestionIds { get; set; } = new();
    public bool RenterDetails { get; set; }
    public int? WaiverTemplateId { get; set; }
}

/// <summary>
/// Who a basket guest is (a profile, a guest found by web code, or a new guest typed in) and what
/// was answered for them.
/// </summary>
public class BasketGuest
{
    public int? ProfileId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string Email { get; set; }
    public bool IsAuthenticatedUser { get; set; }
    public List<GuestQuestionAnswer> Answers { get; set; } = new();
    public RenterDetails RenterDetails { get; set; }
}

/// <summary>
/// An optional extra in a basket: a quantity of an item, or an amount given.
/// </summary>
public record ExtraLine(string LineId, int ExtraId, int Quantity, decimal Amount);

/// <summary>
/// A waiver a basket guest must have signed, issued to the basket from the waiver service: whether
/// the buyer must, may or cannot sign it, and where its signing link is to go (recorded at checkout).
/// </summary>
public class BasketWaiver
{
    public Guid GuestReference { get; init; }
    public int TemplateId { get; init; }
    public WaiverSigningPermission Permission { get; init; }
    public GuestWaiver Waiver { get; init; }
    public WaiverSendMode? SendMode { get; set; }
    public string Email { get; set; }
}
