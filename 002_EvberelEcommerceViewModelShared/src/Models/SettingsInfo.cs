/*
 * Carries the general site settings: the site's name, title and logo, the error image and default
 * graph colour, and the default page size and banner display time. It also holds the labels for
 * associated and new guests, the basket error message, the up-sell product ids, the rescheduling
 * notice, and the terms and marketing texts.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// General site settings of the bootstrap payload: names, texts, images and a few display options.
/// </summary>
public class SettingsInfo
{
    public string SiteName { get; set; }
    public string Title { get; set; }
    public TitleTextLocation TitleTextLocation { get; set; }
    public string HostUrl { get; set; }
    public string LogoImageSource { get; set; }
    public bool LogoImageInvert { get; set; }
    public string ErrorImageSource { get; set; }
    public string DefaultGraphColor { get; set; }
    public int DefaultPageSize { get; set; }
    /// <summary>
    /// A time in milliseconds, so 5000 means five seconds.
    /// </summary>
    public int BannerDisplayTimeInMilliseconds { get; set; }

    public string AssociatedGuestName { get; set; }
    public string ClaimProfileAlias { get; set; }
    public string NewGuestLabel { get; set; }
    public string NewGuestButtonText { get; set; }

    public string BasketUnexpectedErrorMessage { get; set; }
    /// <summary>
    /// Product ids to up-sell; the list starts empty rather than null.
    /// </summary>
    public List<int> UpSellProductIds { get; set; } = new();
    public string ReservationRescheduledNotice { get; set; }
    public string TermsAndConditions { get; set; }
    public string MarketingSignUp { get; set; }
    /// <summary>
    /// Says whether the marketing sign-up needs an answer.
    /// </summary>
    public bool MarketingSignUpResponseRequired { get; set; }
}
