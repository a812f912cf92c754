// Stand-in for the shop's checkout services: basket line edits and optional extras, who each basket guest is, their answers and renter details, the checks before payment, and the waivers the basket's guests must have signed.
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Evberel.CoreBusinessModule.Services.Shared.Helpers;
using Evberel.CoreBusinessModule.Services.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.EExtra;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    private const string MissingLine = "That item is no longer in the cart.";

    /// <summary>
    /// A fixed start date may be chosen from today for as long as the product page offers.
    /// </summary>
    private DateTime LastStartDate => _today.AddDays(120);

    // ---- Line edits

    public List<string> UpdateStartDate(VisitorBasket basket, UpdateFixedStartDateRequest request)
    {
        lock (basket)
        {
            var index = basket.Lines.FindIndex(l => l.LineId == request?.LineId);
            if (index < 0)
                return new() { MissingLine };
            if (basket.Lines[index].FixedStartDate == null)
                return new() { "That item has no start date." };
            var date = request.StartDate.Date;
            if (date < _today || date > LastStartDate)
                return new() { $"Choose a start date from {_today:d MMM yyyy} to {LastStartDate:d MMM yyyy}." };
            basket.Lines[index] = basket.Lines[index] with { FixedStartDate = date };
            return new();
        }
    }

    public List<string> UpdateRentalPackage(VisitorBasket basket, UpdateRentalPackageRequest request)
    {
        lock (basket)
        {
            var index = basket.Lines.FindIndex(l => l.LineId == request?.LineId);
            if (index < 0)
                return new() { MissingLine };
            var line = basket.Lines[index];
            var packages = FindProduct(line.ProductId)?.Variants.FirstOrDefault(v => v.Id == line.VariantId)?.RentalPackages;
            if (packages == null || !packages.ContainsKey(request.RentalPackageId))
                return new() { "Choose one of the item's rental packages." };
            basket.Lines[index] = line with { RentalPackageId = request.RentalPackageId };
            return new();
        }
    }

    // ---- Optional extras

    /// <summary>
    /// Sets each requested extra to the quantity or amount asked for (none takes it out); answers
    /// why it changed nothing, if so.
    /// </summary>
    public List<string> AddExtras(VisitorBasket basket, List<AddExtrasRequest> requests)
    {
        var errors = new List<string>();
        foreach (var request in requests ?? new())
        {
            var extra = _data.Checkout.Extras.FirstOrDefault(e => e.Id == request.EExtraId);
            if (extra == null)
                errors.Add($"Extra {request.EExtraId} is not offered.");
            else if (request.Quantity < 0 || request.Amount < 0)
                errors.Add($"{extra.Name}: the quantity or amount cannot be negative.");
            else if (extra.Type != request.Type)
                errors.Add($"{extra.Name} is not offered that way.");
        }
        if (errors.Count > 0 || requests is not { Count: > 0 })
            return errors.Count > 0 ? errors : new() { "No extra selected." };
        lock (basket)
            foreach (var request in requests)
            {
                basket.Extras.RemoveAll(e => e.ExtraId == request.EExtraId);
                var amount = request.Type == EProductExtraType.DecimalInput ? request.Amount ?? 0 : 0;
                var quantity = request.Type == EProductExtraType.DecimalInput ? (amount > 0 ? 1 : 0) : request.Quantity;
                if (quantity > 0)
                    basket.Extras.Add(new ExtraLine(Guid.NewGuid().ToString("N"), request.EExtraId, quantity, amount));
            }
        return errors;
    }

    private ExtraLineInfo ExtraLineInfo(ExtraLine line)
    {
        var extra = _data.Checkout.Extras.FirstOrDefault(e => e.Id == line.ExtraId);
        return new ExtraLineInfo
        {
            LineId = line.LineId,
            ExtraId = line.ExtraId,
            EProductType = Evberel.Core.Constants.EProductType.Extra,
            ProductName = extra?.Name,
            Quantity = line.Quantity,
            Unavailable = extra == null,
            LineTotalWithoutAdminFee = extra?.Type == EProductExtraType.DecimalInput ? line.Amount : (extra?.DefaultPrice ?? 0) * line.Quantity
        };
    }

    // ---- Age groups

    /// <summary>
    /// The age groups a date of birth falls in today; none without one.
    /// </summary>
    public List<AgeGroupRuleInfo> AgeGroupsOf(DateTime? dateOfBirth)
    {
        if (dateOfBirth is not { } born)
            return new();
        var months = (_today.Year - born.Year) * 12 + _today.Month - born.Month - (_today.Day < born.Day ? 1 : 0);
        return _data.Checkout.AgeGroups
            .Where(g => (g.MinimumAgeInMonths == null || months >= g.MinimumAgeInMonths) && (g.MaximumAgeInMonths == null || months <= g.MaximumAgeInMonths))
            .ToList();
    }

    /// <summary>
    /// The age groups each core product is for (an empty list for any age).
    /// </summary>
    public EProductAgeGroupResponse AgeGroupRules(IEnumerable<int> coreProductIds) => new()
    {
        CoreProductAgeGroupRules = (coreProductIds ?? Enumerable.Empty<int>()).Distinct()
            .ToDictionary(id => id, id => CheckoutRules(id)?.AgeGroupIds.Select(g => _data.Checkout.AgeGroups.FirstOrDefault(a => a.Id == g)).Where(g => g != null).ToList() ?? new())
    };

    private CoreProductCheckoutData CheckoutRules(int? coreProductId) =>
        _data.Checkout.CoreProducts.FirstOrDefault(c => c.CoreProductId == coreProductId);

    private IEnumerable<CoreProductCheckoutData> CheckoutRules(IEnumerable<BasketLine> lines) =>
        lines.Select(l => CheckoutRules(CoreProductOf(l))).Where(r => r != null);

    private int? CoreProductOf(BasketLine line) =>
        FindProduct(line.ProductId)?.Variants.FirstOrDefault(v => v.Id == line.VariantId)?.CoreProductId;

    /// <summary>
    /// Why someone born then may not have a guest's lines: a line whose core product is for other
    /// age groups; null when they may.
    /// </summary>
    private string AgeError(string name, DateTime? dateOfBirth, IEnumerable<BasketLine> lines)
    {
        var groups = AgeGroupsOf(dateOfBirth);
        var line = lines.FirstOrDefault(l =>
            !AgeGroupHelper.DoGuestAgeGroupsMatchVariantAgeGroupSets(groups, AgeGroupRules(new[] { CoreProductOf(l) ?? 0 }).CoreProductAgeGroupRules.Values));
        if (line == null)
            return null;
        var product = FindProduct(line.ProductId);
        return $"{name} is not in an age group {product?.Name} ({product?.Variants.FirstOrDefault(v => v.Id == line.VariantId)?.Name}) is for.";
    }

    // ---- Profiles

    /// <summary>
    /// The profiles a user may buy for: their own and their friends and family, with their age groups.
    /// </summary>
    public List<SimpleGuestProfile> ProfilesFor(UserData user)
    {
        if (user == null)
            return new();
        List<int> friends;
        lock (user)
            friends = user.Associates.Select(a => a.GuestId).ToList();
        return friends.Select(FindGuest).Where(p => p != null).Select(p => BuyableProfile(p, false))
            .Prepend(BuyableProfile(user.Profile, true))
            .ToList();
    }

    private SimpleGuestProfile BuyableProfile(SimpleGuestProfile profile, bool self) => new()
    {
        GuestReference = profile.GuestReference, CoreGuestId = profile.CoreGuestId,
        FirstName = profile.FirstName, LastName = profile.LastName, DateOfBirth = profile.DateOfBirth,
        ContactEmail = profile.ContactEmail, PhoneNumber = profile.PhoneNumber, Gender = profile.Gender,
        IsAuthenticatedUser = self, IsAssociate = !self, Available = true,
        AgeGroupRules = AgeGroupsOf(profile.DateOfBirth)
    };

    // ---- Basket guests

    /// <summary>
    /// A basket guest as the cart and the guest details show it: labelled with their name once
    /// someone is chosen for them, and what their lines ask of them.
    /// </summary>
    private BasketGuestInfo GuestInfo(VisitorBasket basket, Guid reference, int index)
    {
        basket.Guests.TryGetValue(reference, out var guest);
        var lines = basket.Lines.Where(l => l.GuestReference == reference).ToList();
        var requiresRenterDetails = CheckoutRules(lines).Any(r => r.RenterDetails);
        var name = Name(guest);
        return new BasketGuestInfo
        {
            Reference = reference,
            Id = guest?.ProfileId,
            Label = string.IsNullOrEmpty(name) ? $"Guest {index + 1}" : name,
            FirstName = guest?.FirstName,
            LastName = guest?.LastName,
            IsAuthenticatedUser = guest?.IsAuthenticatedUser == true,
            AgeGroupRules = AgeGroupsOf(guest?.DateOfBirth),
            RequiresRenterDetails = requiresRenterDetails,
            RenterDetails = requiresRenterDetails ? guest?.RenterDetails : null,
            Lines = lines.Select(GuestLine).ToList()
        };
    }

    private static string Name(BasketGuest guest) => string.Join(" ", new[] { guest?.FirstName, guest?.LastName }.Where(n => !string.IsNullOrWhiteSpace(n)));

    /// <summary>
    /// Makes a basket guest a profile of the user's (or the guest another basket guest already is,
    /// whose lines then join theirs); answers why not, if so.
    /// </summary>
    public List<string> AssociateGuestWithProfile(VisitorBasket basket, UserData user, AssociateGuestWithProfileRequest request)
    {
        lock (basket)
        {
            var lines = basket.Lines.Where(l => l.GuestReference == request.SourceGuestReference).ToList();
            if (lines.Count == 0)
                return new() { "That guest is no longer in the cart." };
            if (request.ProfileId is { } profileId)
            {
                var profile = ProfilesFor(user).FirstOrDefault(p => p.CoreGuestId == profileId);
                if (profile == null)
                    return new() { "That profile is not one of your friends and family." };
                var existing = basket.Guests.FirstOrDefault(g => g.Key != request.SourceGuestReference && g.Value.ProfileId == profileId && basket.Lines.Any(l => l.GuestReference == g.Key));
                return existing.Value != null
                    ? MoveLines(basket, request.SourceGuestReference, existing.Key)
                    : SetGuest(basket, request.SourceGuestReference, new BasketGuest
                    {
                        ProfileId = profileId, FirstName = profile.FirstName, LastName = profile.LastName, DateOfBirth = profile.DateOfBirth,
                        Email = profile.ContactEmail, IsAuthenticatedUser = profile.IsAuthenticatedUser
                    });
            }
            if (request.TargetGuestReference is { } target && target != request.SourceGuestReference
                && basket.Guests.TryGetValue(target, out var other) && !string.IsNullOrEmpty(Name(other)))
                return MoveLines(basket, request.SourceGuestReference, target);
            return new() { "Choose who this guest is." };
        }
    }

    /// <summary>
    /// Makes a basket guest the guest whose pass carries a web code; a signed-in buyer also gets them
    /// as friends and family. Answers why not, if so.
    /// </summary>
    public List<string> AssociateGuestWithWebCode(VisitorBasket basket, UserData user, AssociateGuestWithWebCodeRequest request)
    {
        if (FindGuestByWebCode(request?.WebCode) is not { WebCodeValid: true, GuestId: { } guestId } || FindGuest(guestId) is not { } profile)
            return new() { "We could not find a guest with that web code." };
        List<string> errors;
        lock (basket)
            errors = basket.Lines.Any(l => l.GuestReference == request.GuestReference)
                ? SetGuest(basket, request.GuestReference, new BasketGuest
                {
                    ProfileId = guestId, FirstName = profile.FirstName, LastName = profile.LastName, DateOfBirth = profile.DateOfBirth,
                    Email = profile.ContactEmail, IsAuthenticatedUser = guestId == user?.Profile.CoreGuestId
                })
                : new() { "That guest is no longer in the cart." };
        if (errors.Count == 0 && user != null && guestId != user.Profile.CoreGuestId)
            SetRelationship(user, new GuestRelationshipRequest { ToGuestId = guestId, RelationshipTypeId = request.RelationshipId });
        return errors;
    }

    /// <summary>
    /// Makes basket guests new guests with the details given; answers why not, if so.
    /// </summary>
    public List<string> CreateNewGuests(VisitorBasket basket, List<GuestCreationRequest> requests)
    {
        var errors = new List<string>();
        lock (basket)
            foreach (var request in requests ?? new())
            {
                if (string.IsNullOrWhiteSpace(request.FirstName) || string.IsNullOrWhiteSpace(request.LastName))
                    errors.Add("Enter the new guest's first and last name.");
                else if (!string.IsNullOrWhiteSpace(request.Email) && !new EmailAddressAttribute().IsValid(request.Email.Trim()))
                    errors.Add("Enter a valid email address.");
                else if (!basket.Lines.Any(l => l.GuestReference == request.GuestReference))
                    errors.Add("That guest is no longer in the cart.");
                else
                    errors.AddRange(SetGuest(basket, request.GuestReference, new BasketGuest
                    {
                        FirstName = request.FirstName.Trim(), LastName = request.LastName.Trim(), DateOfBirth = request.DateOfBirth,
                        Email = string.IsNullOrWhiteSpace(request.Email) ? null : request.Email.Trim()
                    }));
            }
        return errors;
    }

    /// <summary>
    /// A new basket guest the product page bought for a known guest (one of the profiles it
    /// offered) is that guest. Under the basket's lock.
    /// </summary>
    private void BuyForProfiles(VisitorBasket basket, List<(BasketLine Line, int? CoreGuestId)> bought)
    {
        foreach (var (line, coreGuestId) in bought)
            if (line.GuestReference is { } reference && !basket.Guests.ContainsKey(reference) && coreGuestId is { } id && FindGuest(id) is { } profile)
                basket.Guests[reference] = new BasketGuest
                {
                    ProfileId = id, FirstName = profile.FirstName, LastName = profile.LastName, DateOfBirth = profile.DateOfBirth, Email = profile.ContactEmail
                };
    }

    /// <summary>
    /// Gives a basket guest who they are, keeping what was answered for them. Under the basket's lock.
    /// </summary>
    private List<string> SetGuest(VisitorBasket basket, Guid reference, BasketGuest who)
    {
        if (AgeError($"{who.FirstName} {who.LastName}", who.DateOfBirth, basket.Lines.Where(l => l.GuestReference == reference)) is { } error)
            return new() { error };
        if (basket.Guests.TryGetValue(reference, out var before))
        {
            who.Answers = before.Answers;
            who.RenterDetails = before.RenterDetails;
        }
        basket.Guests[reference] = who;
        return new();
    }

    /// <summary>
    /// Puts one basket guest's lines under another, who is the same person. Under the basket's lock.
    /// </summary>
    private List<string> MoveLines(VisitorBasket basket, Guid from, Guid to)
    {
        var target = basket.Guests[to];
        if (AgeError(Name(target), target.DateOfBirth, basket.Lines.Where(l => l.GuestReference == from)) is { } error)
            return new() { error };
        for (var i = 0; i < basket.Lines.Count; i++)
            if (basket.Lines[i].GuestReference == from)
                basket.Lines[i] = basket.Lines[i] with { GuestReference = to };
        basket.Guests.Remove(from);
        return new();
    }

    // ---- Questions and renter details

    /// <summary>
    /// The questions each basket guest's lines ask, with what was answered so far as their values;
    /// every guest has one (the payment page's summary reads each guest's), none asked when none.
    /// </summary>
    private List<GuestQuestionnaire> GuestQuestionnaires(VisitorBasket basket) =>
        basket.Lines.Where(l => l.GuestReference != null).Select(l => l.GuestReference!.Value).Distinct()
            .Select(reference => new GuestQuestionnaire
            {
                GuestReference = reference,
                GuestId = basket.Guests.GetValueOrDefault(reference)?.ProfileId,
                ProductQuestions = Questions(basket.Lines.Where(l => l.GuestReference == reference), basket.Guests.GetValueOrDefault(reference)?.Answers)
            })
            .ToList();

    private List<ProductQuestionInfo> Questions(IEnumerable<BasketLine> lines, List<GuestQuestionAnswer> answers)
    {
        var asked = new List<ProductQuestionInfo>();
        foreach (var line in lines)
            foreach (var id in CheckoutRules(CoreProductOf(line))?.QuestionIds ?? new())
            {
                if (asked.Any(q => q.QuestionId == id) || _data.Checkout.Questions.FirstOrDefault(q => q.QuestionId == id) is not { } question)
                    continue;
                // A copy of the data file's question, so this guest's answers can be its values.
                var copy = JsonSerializer.Deserialize<ProductQuestionInfo>(JsonSerializer.Serialize(question));
                copy.CoreProductId = CoreProductOf(line) ?? 0;
                Answer(copy, answers?.FirstOrDefault(a => a.QuestionId == id));
                asked.Add(copy);
            }
        return asked;
    }

    private static void Answer(ProductQuestionInfo question, GuestQuestionAnswer answer)
    {
        if (answer == null)
            return;
        var input = question.QuestionInputInfo;
        foreach (var text in input.TextQuestionInfos)
            text.DefaultValue = answer.TextValues?.GetValueOrDefault(text.AnswerId);
        if (input.SelectQuestionInfo is { } select)
        {
            select.DefaultSelectedAnswerId = answer.DropdownSelectedValue;
            foreach (var option in select.Options.Where(o => o.AnswerId == answer.DropdownSelectedValue && o.AllowFreeForm))
                option.FreeFormDefaultValue = answer.DropdownSelectedFreeFormValue;
        }
        if (input.MultiSelectQuestionInfo is { } multi)
        {
            multi.DefaultSelectedAnswerIds = (answer.MultiSelectedValues ?? new()).ToArray();
            foreach (var option in multi.Options.Where(o => o.AllowFreeForm))
                option.FreeFormDefaultValue = answer.MultiSelectedFreeFormValues?.GetValueOrDefault(option.AnswerId);
        }
        if (input.DateQuestionInfo is { } date)
            date.DefaultValue = answer.DateTimeValue;
    }

    /// <summary>
    /// Keeps a basket guest's answers to the questions their lines ask, and their renter details
    /// when a line asks for them; answers why not, if so.
    /// </summary>
    public List<string> SaveAnswers(VisitorBasket basket, UpdateEProductAnswerAndRenterDetails update)
    {
        lock (basket)
        {
            var lines = basket.Lines.Where(l => l.GuestReference == update?.GuestReference).ToList();
            if (lines.Count == 0)
                return new() { "That guest is no longer in the cart." };
            if (!basket.Guests.TryGetValue(update.GuestReference, out var guest))
                basket.Guests[update.GuestReference] = guest = new BasketGuest();
            var asked = Questions(lines, null).Select(q => q.QuestionId).ToHashSet();
            guest.Answers = (update.Answers ?? new()).Where(a => asked.Contains(a.QuestionId)).ToList();
            if (CheckoutRules(lines).Any(r => r.RenterDetails))
                guest.RenterDetails = update.RenterDetails;
            return new();
        }
    }

    /// <summary>
    /// Keeps every guest's answers, then checks the basket can go on to payment: each guest is
    /// someone of an age their lines are for, with their required questions answered and their
    /// renter details given.
    /// </summary>
    public CheckoutValidationInfo ValidateCheckout(VisitorBasket basket, List<UpdateEProductAnswerAndRenterDetails> updates)
    {
        var errors = new List<CheckoutValidationError>();
        foreach (var update in updates ?? new())
            errors.AddRange(SaveAnswers(basket, update).Select(e => new CheckoutValidationError { GuestReference = update?.GuestReference, Error = e }));
        lock (basket)
        {
            if (basket.Lines.Count == 0 && basket.Extras.Count == 0)
                errors.Add(new CheckoutValidationError { Error = "Your cart is empty." });
            foreach (var reference in basket.Lines.Where(l => l.GuestReference != null).Select(l => l.GuestReference!.Value).Distinct())
            {
                var guest = basket.Guests.GetValueOrDefault(reference);
                var lines = basket.Lines.Where(l => l.GuestReference == reference).ToList();
                string error;
                if (string.IsNullOrEmpty(Name(guest)) || string.IsNullOrEmpty(guest.LastName))
                    error = "Choose who this guest is.";
                else if (AgeError(Name(guest), guest.DateOfBirth, lines) is { } ageError)
                    error = ageError;
                else if (Questions(lines, guest.Answers) is { Count: > 0 } questions && !questions.MapToQuestionModels().Validate().Item1)
                    error = "Answer the required questions.";
                else if (CheckoutRules(lines).Any(r => r.RenterDetails) && !RenterDetailsComplete(guest.RenterDetails))
                    error = "Give the renter details.";
                else
                    continue;
                errors.Add(new CheckoutValidationError { GuestReference = reference, Error = error });
            }
        }
        return new CheckoutValidationInfo { BasketInfo = BasketInfo(basket), Errors = errors };
    }

    private bool RenterDetailsComplete(RenterDetails details)
    {
        var model = new RenterDetailsValidationModel(_data.Settings.RenterDetailSettings, details);
        return Validator.TryValidateObject(model, new ValidationContext(model), new List<ValidationResult>(), validateAllProperties: true);
    }

    // ---- Checkout waivers

    /// <summary>
    /// Waivers issued for a basket are held by the basket's order reference.
    /// </summary>
    private static string WaiverHolder(VisitorBasket basket) => "basket " + basket.OrderReference;

    /// <summary>
    /// A waiver issued for the basket's guests that the buyer may sign, by its id.
    /// </summary>
    public GuestWaiver CheckoutWaiver(VisitorBasket basket, int id)
    {
        lock (basket)
            return basket.Waivers.FirstOrDefault(w => w.Waiver.Id == id && w.Permission != WaiverSigningPermission.CannotSign)?.Waiver;
    }

    /// <summary>
    /// Whether any line asks for a waiver.
    /// </summary>
    private bool NeedsWaivers(VisitorBasket basket) => CheckoutRules(basket.Lines).Any(r => r.WaiverTemplateId != null);

    /// <summary>
    /// The waivers each basket guest must have signed: the buyer signs their own, may sign for a
    /// minor or a guest with no email address, and others sign for themselves.
    /// </summary>
    public CheckoutWaiverResponse CheckoutWaivers(VisitorBasket basket, UserData user, IList<SendGuestWaiverEmailRequest> requests = null)
    {
        var waivers = SyncWaivers(basket, user);
        // How each unsigned waiver is to go: as the page now says, or as last recorded.
        string Error(BasketWaiver w) => requests?.FirstOrDefault(r => r.WaiverId == w.Waiver.Id) is { } request
            ? WaiverError(w, request.WaiverSendMode, request.WaiverEmail)
            : WaiverError(w, w.SendMode, w.Email);
        WaiverGuestInfo Card(IGrouping<Guid, BasketWaiver> guest) => new()
        {
            GuestId = guest.First().Waiver.Subject.CoreGuestId,
            GuestName = guest.First().Waiver.Subject.FullName,
            MaskedEmail = MaskEmail(guest.First().Waiver.Subject.ContactEmail),
            Waivers = guest.Select(w => new WaiverInfo
            {
                Id = w.Waiver.Id,
                Name = w.Waiver.Template.Name,
                Signed = w.Waiver.Signed != null,
                WaiverSendMode = w.SendMode ?? WaiverSendMode.None,
                WaiverEmail = w.Email,
                ValidationErrorMessage = requests == null ? null : Error(w)
            }).ToList()
        };
        var byGuest = waivers.GroupBy(w => w.GuestReference).ToList();
        List<WaiverGuestInfo> Group(WaiverSigningPermission permission) =>
            byGuest.Where(g => g.First().Permission == permission).Select(Card).ToList();
        var response = new CheckoutWaiverResponse
        {
            HasWaiversToSign = waivers.Any(w => w.Waiver.Signed == null),
            WaiverGuestMustBeSignedByPurchaser = Group(WaiverSigningPermission.MustSign).FirstOrDefault(),
            WaiverGuestsCanBeSignedByPurchaser = Group(WaiverSigningPermission.MaySign),
            WaiverGuestsMustBeSignedByOthers = Group(WaiverSigningPermission.CannotSign),
            CanCheckout = waivers.All(w => Error(w) == null)
        };
        // The buyer's own waivers must be signed now; the others may wait for after the order.
        response.CanSkip = response.AllowToSkip = !waivers.Any(w => w.Permission == WaiverSigningPermission.MustSign && w.Waiver.Signed == null);
        return response;
    }

    /// <summary>
    /// Why a waiver cannot go on unsigned with this way of sending it, or null when it can.
    /// </summary>
    private string WaiverError(BasketWaiver waiver, WaiverSendMode? mode, string email)
    {
        if (waiver.Waiver.Signed != null)
            return null;
        var subject = waiver.Waiver.Subject;
        return (waiver.Permission, mode) switch
        {
            (WaiverSigningPermission.MustSign, _) => "You must sign this waiver.",
            (_, WaiverSendMode.SendToGuestEmail) when IsEmail(subject.ContactEmail) => null,
            (_, WaiverSendMode.SendToAnotherEmail) when IsEmail(email) => null,
            // The buyer forwards it; one who is not signed in gives their address with the order.
            (_, WaiverSendMode.SendToPurchaserEmail) => null,
            (WaiverSigningPermission.MaySign, _) => "Sign this waiver now, or send it to be signed.",
            _ => $"Send this waiver to {subject.FullName} to sign."
        };
    }

    /// <summary>
    /// Keeps how each waiver's signing link is to go, and mails (keeps, with its token) a link to an
    /// address known now, or a copy of a signed waiver when asked; a link for a buyer who is not
    /// signed in goes with the order. Answers why not, if so.
    /// </summary>
    public List<string> RecordGuestWaiverEmails(VisitorBasket basket, UserData user, IList<SendGuestWaiverEmailRequest> requests)
    {
        var waivers = SyncWaivers(basket, user);
        var buyer = user == null ? null : string.IsNullOrWhiteSpace(user.Profile?.ContactEmail) ? user.LoginEmail : user.Profile.ContactEmail;
        var errors = new List<string>();
        foreach (var request in requests ?? new List<SendGuestWaiverEmailRequest>())
        {
            var waiver = waivers.FirstOrDefault(w => w.Waiver.Id == request.WaiverId);
            if (waiver == null)
            {
                errors.Add("That waiver is no longer needed for your cart.");
                continue;
            }
            if (waiver.Waiver.Signed != null)
            {
                if (request.SendSignedCopy && !Mailed(waiver, request.SendSignedCopyEmail, copy: true) && SendWaiverCopy(waiver.Waiver, request.SendSignedCopyEmail) is { } copyError)
                    errors.Add(copyError);
                continue;
            }
            if (request.WaiverSendMode == WaiverSendMode.SendToAnotherEmail && !IsEmail(request.WaiverEmail))
            {
                errors.Add($"Enter a valid email address to send {waiver.Waiver.Subject.FullName}'s waiver to.");
                continue;
            }
            lock (basket)
            {
                waiver.SendMode = request.WaiverSendMode;
                waiver.Email = request.WaiverEmail;
            }
            var address = WaiverAddress(waiver.Waiver, request.WaiverSendMode, request.WaiverEmail, buyer);
            if (IsEmail(address) && WaiverError(waiver, request.WaiverSendMode, request.WaiverEmail) == null && !Mailed(waiver, address, copy: false))
                SendSigningRequest(waiver.Waiver, address);
        }
        return errors;
    }

    private bool Mailed(BasketWaiver waiver, string address, bool copy) =>
        WaiverMessages.Any(m => m.WaiverId == waiver.Waiver.Id && (m.Token == null) == copy && string.Equals(m.To, address?.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Skipping leaves the waivers with the basket to be signed later, which the buyer's own may not.
    /// </summary>
    public Response<bool> SkipWaivers(VisitorBasket basket, UserData user) =>
        CheckoutWaivers(basket, user).CanSkip ? new Response<bool>(true) : new Response<bool>("You must sign your own waiver before you continue.");

    /// <summary>
    /// The waivers the basket's guests need now, issued from the waiver service for each guest and
    /// template; a guest who became someone else, or whose signer changed, gets a new one.
    /// </summary>
    private List<BasketWaiver> SyncWaivers(VisitorBasket basket, UserData user)
    {
        lock (basket)
        {
            var needed = basket.Lines.Where(l => l.GuestReference != null)
                .SelectMany(l => CheckoutRules(new[] { l }).Where(r => r.WaiverTemplateId != null).Select(r => (Guest: l.GuestReference!.Value, Template: r.WaiverTemplateId!.Value)))
                .Distinct()
                .Where(n => _data.WaiverTemplates.Any(t => t.Id == n.Template))
                .ToList();
            var index = basket.Lines.Where(l => l.GuestReference != null).Select(l => l.GuestReference!.Value).Distinct().ToList();
            var kept = new List<BasketWaiver>();
            foreach (var (reference, template) in needed)
            {
                var guest = basket.Guests.GetValueOrDefault(reference);
                var subject = new SimpleGuestProfile
                {
                    CoreGuestId = guest?.ProfileId,
                    FirstName = string.IsNullOrEmpty(Name(guest)) ? $"Guest {index.IndexOf(reference) + 1}" : guest.FirstName,
                    LastName = guest?.LastName,
                    DateOfBirth = guest?.DateOfBirth,
                    ContactEmail = guest?.Email
                };
                var permission = guest?.ProfileId != null && guest.ProfileId == user?.Profile.CoreGuestId ? WaiverSigningPermission.MustSign
                    : IsMinor(subject) || !IsEmail(subject.ContactEmail) ? WaiverSigningPermission.MaySign
                    : WaiverSigningPermission.CannotSign;
                var waiver = basket.Waivers.FirstOrDefault(w => w.GuestReference == reference && w.TemplateId == template
                    && w.Permission == permission && w.Waiver.Subject.CoreGuestId == subject.CoreGuestId && w.Waiver.Subject.FullName == subject.FullName
                    && w.Waiver.Subject.DateOfBirth == subject.DateOfBirth && w.Waiver.Subject.ContactEmail == subject.ContactEmail)
                    ?? new BasketWaiver
                    {
                        GuestReference = reference, TemplateId = template, Permission = permission,
                        // Whoever holds the signing link signs one the buyer cannot.
                        Waiver = IssueWaiver(WaiverHolder(basket), template, subject, permission == WaiverSigningPermission.CannotSign ? WaiverSigningPermission.MaySign : permission)
                    };
                kept.Add(waiver);
            }
            basket.Waivers.Clear();
            basket.Waivers.AddRange(kept);
            return kept;
        }
    }
}

public partial class VisitorBasket
{
    /// <summary>
    /// Who each basket guest is, by guest reference, once someone is chosen for them.
    /// </summary>
    public Dictionary<Guid, BasketGuest> Guests { get; } = new();
    public List<ExtraLine> Extras { get; } = new();
    public List<BasketWaiver> Waivers { get; } = new();
}
