// Stand-in for the shop's guest-profile services: the signed-in user's profile and its mandatory details, billing address, photo and passes, kept in the in-memory store.
using System.ComponentModel.DataAnnotations;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    /// <summary>
    /// The user's profile as the client reads it, with the email they sign in with.
    /// </summary>
    public SimpleGuestProfile Profile(UserData user)
    {
        user.Profile.LoginEmail = user.LoginEmail;
        user.Profile.IsAuthenticatedUser = true;
        return user.Profile;
    }

    public GuestProfileOptionsInfo ProfileOptions() => new()
    {
        GenderOptions = _data.Settings.GenderOptions,
        ProfileOptions = _data.ProfileOptions
    };

    /// <summary>
    /// A profile lacks a mandatory detail when it breaks the rules of the additional-details form,
    /// with the fields the registration settings mark Mandatory required (none without settings).
    /// </summary>
    public bool MissingMandatoryDetails(SimpleGuestProfile profile) =>
        profile == null || Validate(WithMandatoryFlags(new UpdateContactInformationRequest
        {
            FirstName = profile.FirstName,
            LastName = profile.LastName,
            PhoneNumber = profile.PhoneNumber,
            ContactEmail = profile.ContactEmail,
            DateOfBirth = profile.DateOfBirth,
            Gender = profile.Gender,
            AddressStreet = profile.AddressStreet,
            AddressCity = profile.AddressCity,
            AddressState = profile.AddressState,
            AddressCountry = profile.AddressCountry,
            AddressPostcode = profile.AddressPostcode
        })) != null;

    /// <summary>
    /// The additional-details form's save: the mandatory fields are the settings' (whatever flags
    /// the request carries). Answers the errors, or null once saved.
    /// </summary>
    public ErrorResponse UpdateContactInformation(UserData user, UpdateContactInformationRequest request)
    {
        if (Validate(WithMandatoryFlags(request)) is { } errors)
            return errors;
        lock (user)
        {
            var profile = user.Profile;
            profile.FirstName = request.FirstName;
            profile.LastName = request.LastName;
            profile.PhoneNumber = request.PhoneNumber;
            profile.ContactEmail = request.ContactEmail;
            profile.DateOfBirth = request.DateOfBirth;
            profile.Gender = request.Gender;
            profile.ContactPreferences = request.ContactPreferences;
            profile.AddressStreet = request.AddressStreet;
            profile.AddressCity = request.AddressCity;
            profile.AddressState = request.AddressState;
            profile.AddressCountry = request.AddressCountry;
            profile.AddressPostcode = request.AddressPostcode;
        }
        return null;
    }

    /// <summary>
    /// The profile page's save: the fields the guest edits; the reference, ids, login email, photo
    /// and pass stay the store's. Answers the errors, or null once saved.
    /// </summary>
    public ErrorResponse UpdateProfile(UserData user, SimpleGuestProfile request)
    {
        if (Validate(request) is { } errors)
            return errors;
        lock (user)
        {
            var profile = user.Profile;
            profile.FirstName = request.FirstName;
            profile.LastName = request.LastName;
            profile.Title = request.Title;
            profile.Gender = request.Gender;
            profile.ContactEmail = request.ContactEmail;
            profile.PhoneNumber = request.PhoneNumber;
            profile.DateOfBirth = request.DateOfBirth;
            profile.ContactPreferences = request.ContactPreferences;
            profile.HasPublicStatistics = request.HasPublicStatistics;
            profile.AddressStreet = request.AddressStreet;
            profile.AddressCity = request.AddressCity;
            profile.AddressState = request.AddressState;
            profile.AddressCountry = request.AddressCountry;
            profile.AddressPostcode = request.AddressPostcode;
            profile.RentalDetails = request.RentalDetails;
        }
        return null;
    }

    /// <summary>
    /// A user has one billing address, numbered with their guest id.
    /// </summary>
    public ErrorResponse UpdateBillingAddress(UserData user, GuestBillingAddressInfo request)
    {
        if (Validate(request) is { } errors)
            return errors;
        request.BillingAddressId = user.Profile.CoreGuestId;
        user.BillingAddress = request;
        return null;
    }

    /// <summary>
    /// The picture is kept in the profile as a data URL, which the profile shows as it is.
    /// </summary>
    public Response<bool> UploadPhoto(UserData user, GuestPhotoUploadInfo photo)
    {
        if (photo?.GuestId != user.Profile.CoreGuestId)
            return new Response<bool>("The photo is not for your profile.");
        if (photo.Data is not { Length: > 0 } || photo.MediaType?.StartsWith("image/") != true)
            return new Response<bool>("The photo is not a picture.");
        user.Profile.Photo = $"data:{photo.MediaType};base64,{Convert.ToBase64String(photo.Data)}";
        return new Response<bool>(true);
    }

    /// <summary>
    /// A free pass of the data file, or one the user already holds, becomes their active pass.
    /// </summary>
    public GuestPassResponse AddPassToGuest(UserData user, string webCode)
    {
        var pass = _data.Passes.FirstOrDefault(p => string.Equals(p.WebCode, webCode?.Trim(), StringComparison.OrdinalIgnoreCase));
        if (pass == null)
            return new GuestPassResponse { Errors = { "We could not find a pass with that code." } };
        lock (pass)
        {
            if (pass.GuestReference != null && pass.GuestReference != user.Profile.GuestReference)
                return new GuestPassResponse { Errors = { "That pass belongs to another guest." } };
            pass.GuestReference = user.Profile.GuestReference;
        }
        user.Profile.ActivePassCode = pass.WebCode;
        return new GuestPassResponse { Result = new PassInfo { Active = true, WebCode = pass.WebCode } };
    }

    private UpdateContactInformationRequest WithMandatoryFlags(UpdateContactInformationRequest request)
    {
        var settings = _data.Settings.UserRegistrationSettings ?? new UserRegistrationSettings();
        request.FirstNameMandatory = settings.FirstNameMandatory == FieldVisibility.Mandatory;
        request.LastNameMandatory = settings.LastNameMandatory == FieldVisibility.Mandatory;
        request.PhoneNumberMandatory = settings.PhoneNumberMandatory == FieldVisibility.Mandatory;
        request.EmailMandatory = settings.EmailMandatory == FieldVisibility.Mandatory;
        request.DateOfBirthMandatory = settings.DateOfBirthMandatory == FieldVisibility.Mandatory;
        request.GenderMandatory = settings.GenderMandatory == FieldVisibility.Mandatory;
        request.StreetAddressMandatory = settings.StreetAddressMandatory == FieldVisibility.Mandatory;
        request.CityMandatory = settings.CityMandatory == FieldVisibility.Mandatory;
        request.StateMandatory = settings.StateMandatory == FieldVisibility.Mandatory;
        request.CountryMandatory = settings.CountryMandatory == FieldVisibility.Mandatory;
        request.PostCodeMandatory = settings.PostCodeMandatory == FieldVisibility.Mandatory;
        return request;
    }

    /// <summary>
    /// The model's own validation rules; their messages as the server's 400 answer carries them, or
    /// null when the model passes.
    /// </summary>
    private static ErrorResponse Validate(object model)
    {
        var results = new List<ValidationResult>();
        if (model != null && Validator.TryValidateObject(model, new ValidationContext(model), results, validateAllProperties: true))
            return null;
        if (results.Count == 0)
            results.Add(new ValidationResult("No details were sent."));
        return new ErrorResponse
        {
            Message = results[0].ErrorMessage,
            StatusCode = StatusCodes.Status400BadRequest,
            Errors = results.Select(r => new ErrorMessage { Message = r.ErrorMessage, Name = r.MemberNames.FirstOrDefault() }).ToList()
        };
    }
}
