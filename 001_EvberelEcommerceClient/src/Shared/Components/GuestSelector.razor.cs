/*
 * Lets the user pick a guest from a dropdown or ask to add a new person. On every parameter
 * update, the guests are sorted and split into eligible and ineligible lists by checking each
 * guest's age group rules against the supplied rule sets, and rendering reads only those lists.
 * When disabled with a reason fragment, only that reason and an info icon are shown. A change in
 * the dropdown goes through the bound property's setter, which finds the guest by Uid and raises
 * OnGuestSelected. The shown value is always read back from SelectedGuest, so a choice stays
 * visible only once the parent passes the chosen guest back in.
 */
using Evberel.Components.Client;
using Evberel.CoreBusinessModule.Services.Shared.Helpers;
using Evberel.CoreBusinessModule.Services.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components;

public class GuestSelector : ComponentBase
{
	private const string CssScope = "b-br1t829knc";

	private const string InfoIconMarkup = "<path d=\"M1 12C1 5.925 5.925 1 12 1s11 4.925 11 11-4.925 11-11 11S1 18.075 1 12Zm1.76 0c0 5.101 4.139 9.24 9.24 9.24s9.24-4.14 9.24-9.24S17.1 2.76 12 2.76 2.76 6.9 2.76 12Z\" fill=\"currentColor\"/> <path d=\"M10.815 7.656a1.185 1.185 0 1 0 2.37 0 1.185 1.185 0 0 0-2.37 0Zm1.777 2.764h-1.184a.198.198 0 0 0-.198.198v6.713c0 .109.089.198.198.198h1.184a.198.198 0 0 0 .198-.198v-6.713a.198.198 0 0 0-.198-.198Z\" fill=\"currentColor\"/>";

	private const string PlusIconMarkup = "<path d=\"M8.50064 15.7907V1.20737\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"/><path d=\"M15.7923 8.49902H1.20898\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"/>";

	/// <summary>
	/// Raw markup for the dropdown arrow. Because it is not built through AddAttribute, the scope
	/// attribute is written inline.
	/// </summary>
	private const string SelectArrowMarkup = "<div class=\"input__select\" b-br1t829knc><svg xmlns=\"http://www.w3.org/2000/svg\" fill=\"none\" viewBox=\"0 0 28 28\" b-br1t829knc><circle cx=\"14\" cy=\"14\" r=\"14\" fill=\"var(--evberel-primary-20)\" transform=\"rotate(-180 14 14)\" b-br1t829knc></circle>\r\n                            <path stroke=\"var(--evberel-primary-400)\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.4\" d=\"m9 12 5 5 5-5\" b-br1t829knc></path></svg></div>";

	[Inject]
	private IStringLocalizer<GuestSelector> _localizer { get; set; } = null!;

	/// <summary>
	/// This alone does not hide the controls. The disabled panel appears only when
	/// DisabledReasonContent is also set.
	/// </summary>
	[Parameter]
	public bool IsDisabled { get; set; } = false;

	/// <summary>
	/// Must be non-null, because the selected-id lookup and the eligibility split enumerate it
	/// without a null check.
	/// </summary>
	[Parameter]
	[EditorRequired]
	public IEnumerable<Guest> Guests { get; set; }

	/// <summary>
	/// Each inner sequence is one set of age group rules. The whole collection goes to
	/// AgeGroupHelper together with each guest's own rules.
	/// </summary>
	[Parameter]
	public IEnumerable<IEnumerable<IAgeGroupRule>> MatchesCoreProductAgeGroupsIds { get; set; } = new List<IEnumerable<IAgeGroupRule>>();

	[Parameter]
	[EditorRequired]
	public EventCallback<Guest> OnGuestSelected { get; set; }

	[Parameter]
	[EditorRequired]
	public EventCallback OnCreateGuestClicked { get; set; }

	[Parameter]
	public RenderFragment? DisabledReasonContent { get; set; }

	[Parameter]
	[EditorRequired]
	public RenderFragment? SelectionHeaderContent { get; set; }

	[Parameter]
	public Guest? SelectedGuest { get; set; }

	[Parameter]
	public bool ShowInCard { get; set; } = true;

	/// <summary>
	/// Both lists are rebuilt from scratch on each parameter update. The dropdown renders from them
	/// rather than from Guests.
	/// </summary>
	private List<Guest> _eligibleGuests = new();
	private List<Guest> _ineligibleGuests = new();

	/// <summary>
	/// The getter returns the Uid of SelectedGuest only if that guest is present in Guests,
	/// otherwise an empty string that selects the placeholder option. The setter skips values equal
	/// to the current Uid, so re-binding the same value raises no callback.
	/// </summary>
	private string _boundSelectedGuestId
	{
		get => GetSelectedGuestId();
		set
		{
			if (value != SelectedGuest?.Uid)
			{
				HandleGuestSelected(value);
			}
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "guest-selector " + (ShowInCard ? "show-in-card" : ""));
		builder.AddAttribute(2, CssScope);

		// When disabled without a reason fragment, the normal controls render and stay usable.
		if (IsDisabled && DisabledReasonContent != null)
		{
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "guest-selector-disabled");
			builder.AddAttribute(5, CssScope);
			builder.OpenComponent<Icon>(6);
			builder.AddAttribute(7, "Markup", InfoIconMarkup);
			builder.CloseComponent();
			builder.AddMarkupContent(8, "\r\n            ");
			builder.AddContent(9, DisabledReasonContent);
			builder.CloseElement();
		}
		else
		{
			builder.AddContent(10, SelectionHeaderContent);

			builder.OpenElement(11, "div");
			builder.AddAttribute(12, "class", "controls");
			builder.AddAttribute(13, CssScope);

			builder.OpenElement(14, "div");
			builder.AddAttribute(15, "class", "input");
			builder.AddAttribute(16, CssScope);

			builder.OpenElement(17, "div");
			builder.AddAttribute(18, "class", "input__field");
			builder.AddAttribute(19, CssScope);

			builder.OpenElement(20, "select");
			// The value and onchange attributes, plus SetUpdatesAttributeName, form the
			// hand-written equivalent of two-way binding on the select.
			builder.AddAttribute(21, "value", BindConverter.FormatValue(_boundSelectedGuestId));
			builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, value => _boundSelectedGuestId = value, _boundSelectedGuestId));
			builder.SetUpdatesAttributeName("value");
			builder.AddAttribute(23, CssScope);

			builder.OpenElement(24, "option");
			// The empty-value placeholder. Choosing it sends an empty string to
			// HandleGuestSelected, which matches a guest only if one has an empty Uid, so normally
			// no callback fires.
			builder.AddAttribute(25, "value", string.Empty);
			builder.AddAttribute(26, CssScope);
			// The placeholder text tells the user whether any eligible guest exists.
			if (_eligibleGuests.Any())
			{
				builder.AddContent(27, _localizer["Select from Friends and Family"].Value);
			}
			else
			{
				builder.AddContent(28, _localizer["No eligible Friends and Family"].Value);
			}
			builder.CloseElement();

			if (_eligibleGuests.Any())
			{
				builder.OpenElement(29, "optgroup");
				builder.AddAttribute(30, "label", _localizer["Eligible Guests"].Value);
				builder.AddAttribute(31, CssScope);
				foreach (var guest in _eligibleGuests)
				{
					builder.OpenElement(32, "option");
					builder.AddAttribute(33, "value", guest.Uid);
					builder.AddAttribute(34, CssScope);
					// Keying by Uid lets the diff match options when the order changes. Blazor
					// rejects duplicate keys among siblings, so Uids must be unique within each
					// group.
					builder.SetKey(guest.Uid);
					builder.AddContent(35, FormatGuestName(guest));
					builder.CloseElement();
				}
				builder.CloseElement();
			}

			if (_ineligibleGuests.Any())
			{
				builder.OpenElement(36, "optgroup");
				builder.AddAttribute(37, "label", _localizer["Ineligible Guests"].Value);
				builder.AddAttribute(38, CssScope);
				foreach (var guest in _ineligibleGuests)
				{
					builder.OpenElement(39, "option");
					// Ineligible guests are listed for visibility but cannot be picked.
					builder.AddAttribute(40, "disabled");
					builder.AddAttribute(41, "value", guest.Uid);
					builder.AddAttribute(42, CssScope);
					builder.SetKey(guest.Uid);
					builder.AddContent(43, FormatGuestName(guest));
					builder.CloseElement();
				}
				builder.CloseElement();
			}

			builder.CloseElement();

			builder.AddMarkupContent(44, "\r\n                    ");
			builder.AddMarkupContent(45, SelectArrowMarkup);

			builder.CloseElement();
			builder.CloseElement();

			builder.AddMarkupContent(46, "\r\n            ");

			// The add button only raises OnCreateGuestClicked. Creating the guest is left to the
			// parent.
			builder.OpenComponent<Button>(47);
			builder.AddAttribute(48, "Size", ButtonSize.Medium);
			builder.AddAttribute(49, "Variant", Variant.Primary);
			builder.AddAttribute(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCreateGuestClicked));
			builder.AddAttribute(51, "ChildContent", (RenderFragment)(content => content.AddContent(52, _localizer["Add a New Person"].Value)));
			builder.AddAttribute(53, "Trailing", (RenderFragment)(trailing =>
			{
				trailing.OpenComponent<Icon>(54);
				trailing.AddAttribute(55, "Markup", PlusIconMarkup);
				trailing.AddAttribute(56, "Size", 16);
				trailing.CloseComponent();
			}));
			builder.CloseComponent();

			builder.CloseElement();
		}

		builder.CloseElement();
	}

	private string GetSelectedGuestId()
	{
		var selectedGuest = Guests.FirstOrDefault(x => x.Uid == SelectedGuest?.Uid);
		return selectedGuest != null ? selectedGuest.Uid : string.Empty;
	}

	protected override async Task OnParametersSetAsync()
	{
		// Re-split on every parameter set so the lists follow changes to Guests or to the rule
		// sets.
		SplitGuestsIntoEligibleAndIneligible();
		await base.OnParametersSetAsync();
	}

	private void SplitGuestsIntoEligibleAndIneligible()
	{
		_eligibleGuests = new List<Guest>();
		_ineligibleGuests = new List<Guest>();

		// Descending on booleans puts true first. Guests Cy, Al (temporary) and Bo (authenticated
		// user) come out as Bo, Al, Cy, with names compared only within the same flags.
		foreach (var guest in Guests
			.OrderByDescending(x => x.IsAuthenticatedUser)
			.ThenByDescending(x => x.IsTemporaryGuest)
			.ThenBy(x => x.Name))
		{
			// Null rules are replaced with an empty list before matching, so the helper always
			// gets a collection.
			if (AgeGroupHelper.DoGuestAgeGroupsMatchVariantAgeGroupSets(guest.AgeGroupRules ?? new List<IAgeGroupRule>(), MatchesCoreProductAgeGroupsIds))
			{
				_eligibleGuests.Add(guest);
			}
			else
			{
				_ineligibleGuests.Add(guest);
			}
		}

		StateHasChanged();
	}

	/// <summary>
	/// Called from the property setter, which cannot await, hence async void. The setter returns as
	/// soon as the callback first yields.
	/// </summary>
	private async void HandleGuestSelected(string v)
	{
		// An unknown Uid raises no callback.
		var selectedGuest = Guests?.FirstOrDefault(x => v == x.Uid);
		if (selectedGuest != null)
		{
			await OnGuestSelected.InvokeAsync(selectedGuest);
		}

		// Re-render even when nothing matched, so the select shows the value derived from
		// SelectedGuest again.
		StateHasChanged();
	}

	private async Task HandleCreateGuestClicked()
		=> await OnCreateGuestClicked.InvokeAsync();

	private string FormatGuestName(Guest guest)
	{
		// Marks the signed-in user with a localized suffix, e.g. "Ann (me)" when "me" is
		// untranslated.
		var me = guest.IsAuthenticatedUser ? $" ({_localizer["me"]})" : "";
		return $"{guest.Name}{me}";
	}

	/// <summary>
	/// Common view of a guest built from either a guest profile or a basket entry. Uid is the value
	/// bound to the dropdown options.
	/// </summary>
	public class Guest
	{
		public string? Name { get; set; }
		public string? Uid { get; set; }
		public bool IsAuthenticatedUser { get; set; }
		public bool IsTemporaryGuest { get; set; }

		/// <summary>
		/// Keeps this empty default when the source supplies no rules.
		/// </summary>
		public IEnumerable<IAgeGroupRule> AgeGroupRules { get; set; } = new List<IAgeGroupRule>();

		public Guest(SimpleGuestProfile simpleGuestProfile)
		{
			Name = simpleGuestProfile.FullName;
			// Prefers CoreGuestId as a string and falls back to GuestReference when it is null.
			Uid = simpleGuestProfile.CoreGuestId != null ? simpleGuestProfile.CoreGuestId.ToString() : simpleGuestProfile.GuestReference;
			IsAuthenticatedUser = simpleGuestProfile.IsAuthenticatedUser;
			IsTemporaryGuest = false;
			if (simpleGuestProfile.AgeGroupRules != null)
			{
				AgeGroupRules = simpleGuestProfile.AgeGroupRules;
			}
		} 
		
		public Guest(BasketGuestInfo basketGuestInfo)
		{
			Name = basketGuestInfo.Label;
			// A basket entry with no Id uses its Reference as Uid and is marked temporary.
			// IsAuthenticatedUser stays false for basket entries.
			Uid = basketGuestInfo.Id != null ? basketGuestInfo.Id.ToString() : basketGuestInfo.Reference.ToString();
			IsTemporaryGuest = basketGuestInfo.Id == null;
			if (basketGuestInfo.AgeGroupRules != null)
			{
				AgeGroupRules = basketGuestInfo.AgeGroupRules;
			}
		}
	}
}
