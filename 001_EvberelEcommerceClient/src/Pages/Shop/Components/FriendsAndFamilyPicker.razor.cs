/*
 * Renders a guest picker in two layouts. On medium and wider screens up to four guests appear as
 * ItemSelector tiles, plus a "More..." button that opens AdditionalGuestSelectionModal with the
 * rest. On narrower screens every guest is listed in an AdvancedDropdown. Both layouts share
 * IsGuestSelected, IsGuestDisabled and GetGuestLabel, so the highlight comes only from the
 * SelectedGuest id and the disabled state only from IsDisabledFunc. Every pick, whether from a
 * tile, the dropdown or the modal, is reported through SelectedGuestChanged. The component keeps
 * no selection of its own, so the parent must update SelectedGuest for the highlight to move.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components.Modals;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class FriendsAndFamilyPicker : ComponentBase
{
    /// <summary>
    /// Valueless scope attribute put on each rendered element so that this component's isolated CSS
    /// rules match it.
    /// </summary>
    private const string CssScope = "b-6q5frhh4y2";

    /// <summary>
    /// SVG path markup handed to Icon for unselected dropdown rows.
    /// </summary>
    private const string CircleIconPath =
        "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>";

    /// <summary>
    /// The same circle with a second path appended, used for the entry shown as selected in the
    /// dropdown.
    /// </summary>
    private const string CheckedCircleIconPath =
        CircleIconPath + "\r\n  <path fill=\"currentColor\" d=\"M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954\"/>";

    [Inject] private IEvberelModalService _evberelModalService { get; set; }
    [Inject] private IStringLocalizer<FriendsAndFamilyPicker> _localizer { get; set; }

    [Parameter] public EventCallback<SimpleGuestProfile> SelectedGuestChanged { get; set; }
    /// <summary>
    /// Compared against each guest's CoreGuestId to mark the selected tile or dropdown entry; this
    /// component never assigns it.
    /// </summary>
    [Parameter] public int? SelectedGuest { get; set; }
    [Parameter] public List<SimpleGuestProfile> FriendsAndFamily { get; set; } = new();
    /// <summary>
    /// Receives the ids of a guest's AgeGroupRules and returns true to disable that guest. The
    /// default enables everyone, and the same delegate is forwarded to the modal.
    /// </summary>
    [Parameter] public Func<IEnumerable<int>, bool> IsDisabledFunc { get; set; } = _ => false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex-row gap-2 justify-content-start d-none d-md-flex");
        builder.AddAttribute(2, CssScope);
        // Only the first four guests get tiles. OpenAdditionalGuestModal uses the same Take(4) to
        // decide who goes into the modal, so both counts must change together.
        foreach (var guest in FriendsAndFamily.Take(4))
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "variant-picker__item-selector-container");
            builder.AddAttribute(5, CssScope);
            builder.OpenComponent<ItemSelector>(6);
            builder.AddAttribute(7, "DisplayName", GetGuestLabel(guest.IsAuthenticatedUser, guest.FirstName));
            builder.AddAttribute(8, "Disabled", IsGuestDisabled(guest));
            builder.AddAttribute(9, "Selected", IsGuestSelected(guest));
            // The bool from ItemSelector is ignored, so a click always reports this tile's guest.
            // The foreach variable is captured separately for each iteration.
            builder.AddAttribute(10, "ItemClickedCallback",
                EventCallback.Factory.Create<bool>(this, _ => SelectedGuestChanged.InvokeAsync(guest)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // For example, six guests give four tiles plus this button, and the modal then lists the
        // other two.
        if (FriendsAndFamily.Count > 4)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "variant-picker__more-button");
            builder.AddAttribute(13, CssScope);
            builder.OpenComponent<Button>(14);
            builder.AddAttribute(15, "CssClass", "h-100 w-100 p-2");
            builder.AddAttribute(16, "Border", true);
            builder.AddAttribute(17, "Type", ButtonType.Button);
            builder.AddAttribute(18, "Variant", Variant.Secondary);
            builder.AddAttribute(19, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, OpenAdditionalGuestModal));
            builder.AddAttribute(20, "ChildContent",
                (RenderFragment)(content => content.AddContent(21, _localizer["More..."].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(22, "\r\n\r\n");

        // Mobile layout, hidden from the md breakpoint up, which mirrors the d-none d-md-flex row
        // above.
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "d-flex d-md-none flex-grow-1");
        builder.AddAttribute(25, CssScope);
        builder.OpenComponent<AdvancedDropdown<SimpleGuestProfile>>(26);
        builder.AddAttribute(27, "HideSelectedIcon", true);
        builder.AddAttribute(28, "Items", FriendsAndFamily);
        builder.AddAttribute(29, "ItemSelected",
            EventCallback.Factory.Create<SimpleGuestProfile>(this, profile => SelectedGuestChanged.InvokeAsync(profile)));
        // Method groups are cast to Func so the dropdown can evaluate selection and disabled state
        // for each item.
        builder.AddAttribute(30, "IsSelected", (Func<SimpleGuestProfile, bool>)IsGuestSelected);
        builder.AddAttribute(31, "IsDisabled", (Func<SimpleGuestProfile, bool>)IsGuestDisabled);
        builder.AddAttribute(32, "PlaceholderText", _localizer["Your guests"].Value);
        builder.AddAttribute(33, "UsePrimaryColorSelect", true);
        builder.AddAttribute(34, "Border", true);
        // The selected entry shows the checked icon and FullName, while the tiles use FirstName
        // only.
        builder.AddAttribute(35, "SelectedTemplate", (RenderFragment<SimpleGuestProfile>)(profile => content =>
        {
            content.OpenElement(36, "div");
            content.AddAttribute(37, "class", "evberel-text--primary-contrast");
            content.AddAttribute(38, CssScope);
            content.OpenComponent<Icon>(39);
            content.AddAttribute(40, "Markup", CheckedCircleIconPath);
            content.CloseComponent();
            content.AddMarkupContent(41, "\r\n                ");
            content.AddContent(42, GetGuestLabel(profile.IsAuthenticatedUser, profile.FullName));
            content.CloseElement();
        }));
        builder.AddAttribute(43, "ItemTemplate", (RenderFragment<SimpleGuestProfile>)(profile => content =>
        {
            content.OpenElement(44, "div");
            content.AddAttribute(45, "class", "unselected-icon");
            content.AddAttribute(46, CssScope);
            content.OpenComponent<Icon>(47);
            content.AddAttribute(48, "Markup", CircleIconPath);
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(49, "\r\n            ");
            content.OpenElement(50, "p");
            content.AddAttribute(51, "class", "m-0 ps-1");
            content.AddAttribute(52, CssScope);
            content.AddContent(53, GetGuestLabel(profile.IsAuthenticatedUser, profile.FullName));
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The null-conditional turns a null guest into a null id before it is compared with
    /// SelectedGuest.
    /// </summary>
    private bool IsGuestSelected(SimpleGuestProfile guest) => guest?.CoreGuestId == SelectedGuest;

    /// <summary>
    /// Throws if AgeGroupRules is null; an empty rule list passes an empty sequence to
    /// IsDisabledFunc.
    /// </summary>
    private bool IsGuestDisabled(SimpleGuestProfile guest) => IsDisabledFunc(guest.AgeGroupRules.Select(a => a.Id));

    /// <summary>
    /// The authenticated user's name is formatted into the localized "{0} (Me)" string; every other
    /// name is returned unchanged.
    /// </summary>
    private string GetGuestLabel(bool isAuthed, string label) => isAuthed ? _localizer["{0} (Me)", label] : label;

    private async Task OpenAdditionalGuestModal()
    {
        // Guests are excluded by CoreGuestId rather than by position, so anyone whose id matches a
        // visible tile is left out of the modal.
        var unhiddenFriendsAndFamily = FriendsAndFamily.Take(4).ToList();
        var friendsAndFamilyList = FriendsAndFamily
            .Where(g => unhiddenFriendsAndFamily.All(g2 => g2.CoreGuestId != g.CoreGuestId)).ToList();
        // The modal receives the hidden guests and the same IsDisabledFunc, so it applies the same
        // disabled rule as the tiles.
        var result = await _evberelModalService.Open(new ModalRequest(
            modal: typeof(AdditionalGuestSelectionModal),
            data: new Dictionary<string, object>{
                { nameof(AdditionalGuestSelectionModal.GuestList), friendsAndFamilyList },
                {nameof(AdditionalGuestSelectionModal.IsDisabledFunc), IsDisabledFunc}
            }));

        // Cancelling leaves the parent's selection untouched.
        if(result.Cancelled) return;

        // A non-cancelled result that is not a SimpleGuestProfile is also ignored.
        if (result.Result is SimpleGuestProfile selectedGuest)
        {
            await SelectedGuestChanged.InvokeAsync(selectedGuest);
        }
    }
}
