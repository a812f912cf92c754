/*
 * Bundles the settings, configuration objects, application version and reference lists that a
 * client needs into one data object with no behaviour of its own. Every member is a settable
 * auto-property with no initializer, so anything the producer does not assign stays null. Some
 * types are qualified by a partial namespace path, such as Afterpay, Product, Guest.Settings and
 * Rentals, and C# resolves these relative to the enclosing Models namespace and its parents.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;
public class BootstrapInfo
{
  public SettingsInfo Settings { get; set; }
  public EventSettings EventSettings { get; set; }
  public CentralizedSettingsInfo CentralizedSettings { get; set; }
  public string ApplicationVersion { get; set; }
  public FriendsAndFamilyCreationSettings FriendsAndFamilyCreationSettings { get; set; }
  /// <summary>
  /// Relationships, GenderOptions and Countries carry option lists rather than settings, and each
  /// stays null rather than empty if it is never assigned.
  /// </summary>
  public List<Relationship> Relationships { get; set; }
  public List<GenderInfo> GenderOptions { get; set; }
  public UserRegistrationSettings UserRegistrationSettings { get; set; }
  public GuestProfileEditSettings GuestProfileEditSettings { get; set; }
  public GuestProfileTextSettings GuestProfileTextSettings { get; set; }
  public StoredValueSettings StoredValueSettings { get; set; }
  public GuestPassSettings GuestPassSettings { get; set; }
  public WebCodeSettings WebCodeSettings { get; set; }
  public PaymentSettings PaymentSettings { get; set; }
  public OrderSettings OrderSettings { get; set; }
  public Afterpay.AfterpayConfiguration AfterpayConfiguration { get; set; }
  public List<Afterpay.Country> Countries { get; set; }
  public ApplicationConfiguration ApplicationConfiguration { get; set; }
  public AzureADB2CConfiguration AzureADB2CConfiguration { get; set; }
  public ProductOverviewSettings ProductOverviewSettings { get; set; }
  public PaymentPlanSettings PaymentPlanSettings { get; set; }
  public DefaultCreditCardSurchargeSettings DefaultCreditCardSurchargeSettings { get; set; }
  public Product.ProductSettings ProductSettings { get; set; }
  public WaiverSettings WaiverSettings { get; set; }
  public StartDateSettings StartDateSettings { get; set; }
  public Guest.Settings.RenterDetailSettings RenterDetailSettings { get; set; }
  public Rentals.RentalAnswerOptions RentalAnswerOptions { get; set; }
  public Guest.Settings.TieredPricingSettings TieredPricingSettings { get; set; }
}
